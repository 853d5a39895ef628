using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then runs one typed command a line and prints the screen after
/// each; at the end of input it saves the progress and quits.
/// </summary>
public static class Program
{
	const string ProgressFile = "progress.prefs";

	public static void Main(string[] args)
	{
		PlayerPrefs.Load(ProgressFile);
		var scene = GameScene.Build(args.Contains("--testmode"), args.Contains("--godmode"));
		Console.Write(scene.Screen());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			scene.Run(line);
			Console.Write(scene.Screen());
		}
		PlayerPrefs.Save();
	}
}
