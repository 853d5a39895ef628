/*
 * Covers the level-editing side. Test mode records each move into the levels file as a new state
 * with its hint, and the game then loads the changed turn count. The editor helpers map symbols to
 * tile types, write the board back into a state, and compute block scale and field bounds.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class TestModeTests : SceneTest
{
	[Fact]
	public void TestModeRecordsEachMoveIntoTheLevelsFileThatTheGameThenLoads()
	{
		// The levels file is copied into a temp directory that becomes the working directory, so
		// the recorded moves do not touch the real file.
		string copy = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(Path.Combine(copy, Path.GetDirectoryName(GameScene.LevelsFile)));
		File.Copy(GameScene.LevelsFile, Path.Combine(copy, GameScene.LevelsFile));
		Directory.SetCurrentDirectory(copy);

		Launch(testMode: true);
		Assert.DoesNotContain("MainMenu", Screen);
		Scene.Swipe(5, 9, "right");
		Scene.Swipe(6, 9, "left");
		var level = JsonConvert.DeserializeObject<List<Level>>(File.ReadAllText(GameScene.LevelsFile))[0];
		Assert.Equal(2, level.countTurns);
		// Each state's hint holds the swipe taken from it, as source cell then target cell.
		Assert.Equal("[{\"x\":5,\"y\":9},{\"x\":6,\"y\":9}]", level.states[0].hintLevel);
		Assert.Equal("[{\"x\":6,\"y\":9},{\"x\":5,\"y\":9}]", level.states[1].hintLevel);
		// levelDef is indexed by column times 10 plus row, so 6 * 10 + 9 is column 6, row 9.
		Assert.Equal("$", level.states[1].levelDef[6 * 10 + 9]);

		PlayerPrefs.DeleteAll();
		Play(1);
		Assert.Contains("Turns: Turns 0/2", Screen);
		Directory.Delete(copy, true);
	}

	[Fact]
	public void EditorHelpersWorkOnRealInput()
	{
		Play(1).Swipe(5, 9, "right");
		var levels = Singleton<Levels>.Instance;
		Assert.Equal((int)TileTypes.Block_1, levels.SymbolToState('$'));
		Assert.Equal((int)TileTypes.Block_6, levels.SymbolToState('.'));
		// Symbols with no mapping fall back to Empty.
		Assert.Equal((int)TileTypes.Empty, levels.SymbolToState('?'));

		levels.UpdateMap();
		Assert.Equal("$", levels.levels[0].states[0].levelDef[6 * 10 + 9]);
		Assert.Equal(" ", levels.levels[0].states[0].levelDef[5 * 10 + 9]);

		var field = Singleton<GameField>.Instance;
		var sprite = Sprite.Create(new Texture2D(256, 128), new Rect(0, 0, 256, 128), new Vector2(0.5f, 0.5f), 100);
		// A 256 by 128 sprite at 100 pixels per unit is 2.56 by 1.28 units, so the scale that fits
		// one cell is the reciprocal of each.
		Assert.Equal(new Vector3(1 / 2.56f, 1 / 1.28f), field.GetBlockScale(sprite));
		Assert.Equal(Vector3.zero, field.GetBounds().center);
		Assert.Equal(new Vector3(7, 10), field.GetBounds().size);
	}
}
