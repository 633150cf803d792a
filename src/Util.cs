using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// GUI helpers shared by the screens: GUIContent shorthands, a stack of GUI colours, skin styles by
/// name, and joining a list into one string.
/// </summary>
public static class Util {
	private static Stack<Color> colorStack = new Stack<Color>();

	public static GUIContent GUIContent(string text) {
		return new GUIContent(text);
	}

	public static GUIContent GUIContent(Texture image) {
		return new GUIContent(image);
	}

	/// <summary>
	/// Saves GUI.color and sets c; every push must be matched by a GUIPopColor.
	/// </summary>
	public static void GUIPushColor(Color c) {
		colorStack.Push(GUI.color);
		GUI.color = c;
	}

	public static void GUIPopColor() {
		GUI.color = colorStack.Pop();
	}

	/// <summary>
	/// The style of that name in the current skin.
	/// </summary>
	public static GUIStyle CustomStyle(string name) {
		return GUI.skin.GetStyle(name);
	}

	public static string Join(IEnumerable items, string separator) {
		StringBuilder ret = new StringBuilder();
		bool first = true;
		foreach (object item in items) {
			if (!first) {
				ret.Append(separator);
			}
			ret.Append(item);
			first = false;
		}
		return ret.ToString();
	}
}
