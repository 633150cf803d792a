using System;
using UnityEngine;

/// <summary>
/// Starts the game: registers its scenes with the engine stand-in, loads build index 0 and plays
/// on the console. The preferences file is the first argument, if given.
/// </summary>
public class Program {
	public static void Main(string[] args) {
		if (args.Length > 0) {
			PlayerPrefs.FilePath = args[0];
		}
		Scenes.Register();
		Application.LoadLevel(0);
		PlayerConsole.Run(Console.In, Console.Out);
	}
}
