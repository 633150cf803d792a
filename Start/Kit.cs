using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// What the scene builders share: objects, data files as TextAssets, blank art and silent sounds,
/// screens (a GUIComponentManager with its GUIBehaviors) and the modal dialog.
/// </summary>
public static class Kit {
	static string dataDir;

	public static string DataDir {
		get {
			if (dataDir == null) {
				dataDir = Path.Combine(AppContext.BaseDirectory, "data");
			}
			return dataDir;
		}
	}

	public static GameObject Make(string name, Transform parent) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent;
		}
		return go;
	}

	public static GameObject Make(string name) {
		return Make(name, null);
	}

	public static T Add<T>(GameObject go) where T : Component {
		return (T) go.AddComponent(typeof(T));
	}

	/// <summary>A data file as a TextAsset named after the file, e.g. "grids/Meadow.txt" is "Meadow".</summary>
	public static TextAsset Text(string relativePath) {
		string path = Path.Combine(DataDir, relativePath);
		return new TextAsset(Path.GetFileNameWithoutExtension(path), File.ReadAllText(path).Replace("\r\n", "\n"));
	}

	/// <summary>Every data file of a folder, in name order.</summary>
	public static TextAsset[] Texts(string folder) {
		List<TextAsset> texts = new List<TextAsset>();
		if (!Directory.Exists(Path.Combine(DataDir, folder))) {
			return texts.ToArray();
		}
		string[] files = Directory.GetFiles(Path.Combine(DataDir, folder), "*.txt");
		Array.Sort(files, StringComparer.Ordinal);
		foreach (string file in files) {
			texts.Add(Text(Path.Combine(folder, Path.GetFileName(file))));
		}
		return texts.ToArray();
	}

	/// <summary>Inspector data made in code: as Unity's serializer leaves them, its strings are
	/// empty rather than null and its arrays empty.</summary>
	public static T New<T>() where T : new() {
		T data = new T();
		foreach (System.Reflection.FieldInfo f in typeof(T).GetFields()) {
			if (f.FieldType == typeof(string)) {
				f.SetValue(data, "");
			} else if (f.FieldType.IsArray) {
				f.SetValue(data, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			}
		}
		return data;
	}

	/// <summary>Missing art: a blank texture named after what it stands for.</summary>
	public static Texture2D Blank(string name) {
		Texture2D t = new Texture2D(64, 64);
		t.name = name;
		return t;
	}

	public static Material Material(string name) {
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		return m;
	}

	/// <summary>A missing sound: a silent clip named after it.</summary>
	public static AudioClip Silent(string name) {
		return new AudioClip(name, 0.5f);
	}

	/// <summary>A scene's SoundFactory: its music, looping from the start, and the sounds its events play,
	/// each one at a time, all silent clips played through one audio source template.</summary>
	public static void Sounds(string music, IDictionary<string, string> soundForEvent) {
		GameObject go = Make("SoundFactory");
		SoundFactory factory = Add<SoundFactory>(go);
		GameObject template = Make("Audio Source", go.transform);
		Add<AudioSource>(template);
		Engine.Prefab(template);
		factory.audioSourceTemplate = template;
		List<Sound> sounds = new List<Sound>();
		Sound musicSound = New<Sound>();
		musicSound.sound = Silent(music);
		musicSound.isMusic = true;
		musicSound.startOnWake = true;
		musicSound.isContinuous = true;
		sounds.Add(musicSound);
		foreach (string name in soundForEvent.Values) {
			Sound effect = New<Sound>();
			effect.sound = Silent(name);
			effect.isOneAtATime = true;
			sounds.Add(effect);
		}
		factory.soundDefs = sounds.ToArray();
	}

	/// <summary>Has an object play the factory's sound for each of these game events.</summary>
	public static void EventSounds(GameObject go, IDictionary<string, string> soundForEvent, params string[] events) {
		SoundEventDef[] defs = new SoundEventDef[events.Length];
		for (int i = 0; i < events.Length; i++) {
			defs[i] = New<SoundEventDef>();
			defs[i].eventName = events[i];
			defs[i].soundName = soundForEvent[events[i]];
		}
		Add<SoundEventHandler>(go).sounds = defs;
	}

	public static GUISkin Skin(string name) {
		GUISkin skin = new GUISkin();
		skin.name = name;
		return skin;
	}

	/// <summary>Properties over the base data; the chosen supplemental set comes through GameConfig.</summary>
	public static void BaseProperties() {
		Add<Properties>(Make("Properties")).baseProperties = Text("Properties.txt");
	}

	/// <summary>Properties and Messages over the base data; the chosen supplemental sets come
	/// through GameConfig.</summary>
	public static void PropertiesAndMessages() {
		BaseProperties();
		Messages messages = Add<Messages>(Make("Messages"));
		messages.baseMessages = Text("Messages.txt");
		messages.vendorMessages = Text("Vendor.txt");
	}

	/// <summary>An object with a GUIComponentManager, ready for its GUIBehaviors.</summary>
	public static GUIComponentManager Screen(string name, GUISkin skin, Transform parent) {
		GameObject go = Make(name, parent);
		GUIComponentManager mgr = Add<GUIComponentManager>(go);
		mgr.skin = skin;
		mgr.windowColor = Color.white;
		mgr.exclusions = new GUIComponentManager[0];
		return mgr;
	}

	/// <summary>A GUIBehavior of a screen, placed by its alignments and size, looking its messages
	/// up under its own class name.</summary>
	public static T Panel<T>(GUIComponentManager screen, VerticalAlignment v, HorizontalAlignment h, int xSize, int ySize) where T : GUIBehavior {
		T panel = Add<T>(screen.gameObject);
		panel.layoutInfo.verticalAlignment = v;
		panel.layoutInfo.horizontalAlignment = h;
		panel.layoutInfo.xSize = xSize;
		panel.layoutInfo.ySize = ySize;
		panel.messageSearchPath = new string[] { typeof(T).Name };
		return panel;
	}

	/// <summary>The modal dialog a scene's screens ask their questions in.</summary>
	public static ModalDialogGUI ModalDialog(GUISkin skin) {
		ModalDialogGUI modal = Add<ModalDialogGUI>(Make("Modal Dialog"));
		modal.skin = skin;
		modal.messageSearchPath = new string[] { "ModalDialogGUI" };
		return modal;
	}

	/// <summary>The screens that hide each other when one opens.</summary>
	public static void Exclusive(params GUIComponentManager[] screens) {
		foreach (GUIComponentManager s in screens) {
			List<GUIComponentManager> others = new List<GUIComponentManager>(screens);
			others.Remove(s);
			s.exclusions = others.ToArray();
		}
	}
}
