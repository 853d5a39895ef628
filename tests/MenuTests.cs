/*
 * Exercises the in-game menu buttons and keys: undo, reload, home, resume, Escape and the K
 * shortcut. The tests check board rows, the turn counter, the game state and the time scale.
 */
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
	[Fact]
	public void UndoPutsBackOnlyTheBoxesThatWereOnTheBoardWhenTheMoveBegan()
	{
		Play(3).Swipe(3, 9, "right");
		Scene.Swipe(5, 9, "right");
		Assert.Equal("__$_$_$", Row(9));

		// Only output written after this point is searched, so explosion sounds from the earlier
		// moves do not count against the undo.
		int before = Output.ToString().Length;
		Scene.Click("Undo");
		Assert.DoesNotContain("plays explode", Output.ToString().Substring(before));
		Assert.Equal("__$_$$_", Row(9));
		Assert.Contains("Turns: Turns 1/2", Screen);

		// The second undo brings back the boxes cleared by the first move, including the one on
		// row 8, and the counter drops to 0.
		Scene.Click("Undo");
		Assert.Equal("__$____", Row(8));
		Assert.Equal("_**$*$_", Row(9));
		Assert.Contains("Turns: Turns 0/2", Screen);

		// With no moves left to undo, a further Undo changes neither the board nor the counter.
		Scene.Click("Undo");
		Assert.Equal("_**$*$_", Row(9));
		Assert.Contains("Turns: Turns 0/2", Screen);
	}

	[Fact]
	public void ReloadRestartsTheLevelAndHomeStopsPlay()
	{
		Play(1).Swipe(5, 9, "right");
		Scene.Click("Reload");
		Assert.Equal("__$$_$_", Row(9));
		Assert.Contains("Turns: Turns 0/1", Screen);

		Scene.Click("Home");
		Assert.Null(Row(9));
		Assert.Contains("SelectLevel", Screen);
		Assert.Equal(GameState.SelectLevel, Singleton<GameplayManager>.Instance.gameState);
	}

	[Fact]
	public void EscapeStepsBackFromPlayToTheLevelSelectToTheMainMenuOnly()
	{
		Play(1).Key(KeyCode.Escape);
		Assert.Contains("SelectLevel", Screen);
		Scene.Key(KeyCode.Escape);
		Assert.Contains("MainMenu", Screen);
		Scene.Key(KeyCode.Escape);
		Assert.Contains("MainMenu", Screen);

		// Once the finish dialog is up, Escape must not step back to level select.
		Play(1).Swipe(5, 9, "left");
		Scene.Key(KeyCode.Escape);
		Assert.Contains("Finish", Screen);
		Assert.DoesNotContain("SelectLevel", Screen);
	}

	[Fact]
	public void ResumeSetsPlayGoingWithTheInGameMenu()
	{
		// The completion panel of the last level offers Resume, which must restore Playing and a
		// time scale of 1.
		Play(4).Swipe(3, 9, "up");
		Scene.Click("Resume");
		Assert.Contains("InGameMenu", Screen);
		Assert.DoesNotContain("CompleteGame", Screen);
		Assert.Equal(GameState.Playing, Singleton<GameplayManager>.Instance.gameState);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void KOpensTheFinishDialogForTheCurrentLevel()
	{
		Play(1).Key(KeyCode.K);
		Assert.Contains("Finish", Screen);
		Assert.Equal(StatusLevel.Complete, Singleton<LevelManager>.Instance.GetLevelStatus(0));
	}
}
