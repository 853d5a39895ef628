using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with no saved progress, from the repo root where the levels file lies, and
/// builds the scene as the start program does; what the stand-ins write is kept in Output.
/// </summary>
public abstract class SceneTest : IDisposable
{
	readonly TextWriter console = Console.Out;
	protected readonly StringWriter Output = new StringWriter();
	protected GameScene Scene;

	protected SceneTest()
	{
		var root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, GameScene.LevelsFile)))
			root = Path.GetDirectoryName(root);
		Directory.SetCurrentDirectory(root);
		PlayerPrefs.DeleteAll();
		Console.SetOut(Output);
	}

	public void Dispose() => Console.SetOut(console);

	protected GameScene Launch(bool testMode = false, bool godmode = false) => Scene = GameScene.Build(testMode, godmode);

	/// <summary>Launches and starts level number (from 1), unlocked beforehand.</summary>
	protected GameScene Play(int number)
	{
		PlayerPrefs.SetInt("levelInfo__" + (number - 1), 0);
		Launch();
		Scene.Click("Play");
		if (!Scene.Click(number.ToString()))
		{
			Scene.Click("Next page");
			Scene.Click(number.ToString());
		}
		return Scene;
	}

	protected string Screen => Scene.Screen();

	/// <summary>A board row as printed, '_' for an empty cell; null when no block is on the board.</summary>
	protected string Row(int row) =>
		Screen.Split('\n').Select(l => l.TrimEnd()).FirstOrDefault(l => l.StartsWith("board " + row + " "))?.Substring(("board " + row + " ").Length);
}
