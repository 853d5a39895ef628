/*
 * Drives a built scene through clicks and swipes, then checks the printed screen, console output,
 * saved values and singleton state for the hint popup, the rewarded ad, stepping through hints and
 * the how-to-play panel. SceneTest clears saved values before each test, and Play(n) unlocks and
 * opens level n, so values set just before Play carry into the launched scene.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class HintTests : SceneTest
{
	[Fact]
	public void PopupCountsHintsAndShowHintWorksOnlyWithSome()
	{
		Play(1).Click("Hint");
		Assert.Contains("Count: You have 0 hints", Screen);
		Assert.Contains("Reward: +5 hints", Screen);
		Assert.Contains("Inactive: No hints", Screen);
		Scene.Click("Show hint");
		Assert.Contains("HintPopup", Screen);
		Assert.DoesNotContain("hint:", Screen);
	}

	[Fact]
	public void ShowHintMarksTheStepSpendsOneAndMovesToTheNextStep()
	{
		// Two hints are set, so the one spent by Show hint leaves the 1 asserted below.
		PlayerPrefs.SetInt("playerHints", 2);
		Play(3).Click("Hint");
		Scene.Click("Show hint");
		Assert.Contains("hint: (3,9) and (4,9)", Screen);
		Assert.Contains("audio: SoundManager plays hint", Output.ToString());
		Assert.Equal(1, Singleton<HintManager>.Instance.GetCountPlayerHints());

		// Making the swipe that the first hint named moves the solution on, so the second hint
		// names the next step's cells and one of the two turns is used.
		Scene.Swipe(3, 9, "right");
		Scene.Click("Hint");
		Scene.Click("Show hint");
		Assert.Contains("hint: (2,9) and (3,9)", Screen);
		Assert.Contains("Turns: Turns 1/2", Screen);
		Assert.Equal("__$_$$_", Row(9));
	}

	[Fact]
	public void FollowingTheHintsSolvesEveryLevel()
	{
		Launch(godmode: true);
		for (int level = 0; level < 4; level++)
		{
			PlayerPrefs.SetInt("selectedLevel", level);
			Singleton<GameplayManager>.Instance.StartLevel();
			foreach (var state in Singleton<Levels>.Instance.levels[level].states)
			{
				Scene.Click("Hint");
				Scene.Click("Watch ad");
				Scene.Click("Show hint");
				var hint = JsonConvert.DeserializeObject<List<Point>>(state.hintLevel);
				// The swipe direction comes from the two hint points. For (3,9) then (4,9) the
				// second x is larger, giving "right"; with equal x, a smaller second y gives "up".
				Scene.Swipe(hint[0].x, hint[0].y, hint[1].x > hint[0].x ? "right" : hint[1].x < hint[0].x ? "left" : hint[1].y < hint[0].y ? "up" : "down");
			}
			// A null row means no block is left once the level's last step is made.
			Assert.Null(Row(9));
			Assert.Equal(StatusLevel.Complete, Singleton<LevelManager>.Instance.GetLevelStatus(level));
		}
	}

	[Fact]
	public void TheAdButtonAddsHintsWhenTheRewardedAdFinishes()
	{
		Play(1).Click("Hint");
		Scene.Click("Watch ad");
		Assert.Contains("ad: rewarded video shows", Output.ToString());
		Assert.Contains("Count: You have 5 hints", Screen);
		Assert.Contains("Active: Show hint", Screen);
	}

	[Fact]
	public void CloseReturnsToPlayAndTheBoardWorksAgain()
	{
		Play(1).Click("Hint");
		Scene.Click("Close");
		Assert.DoesNotContain("HintPopup", Screen);
		Scene.Swipe(5, 9, "left");
		Assert.Contains("Finish", Screen);
	}

	[Fact]
	public void HowToPlayShowsEachTimeItsLevelStartsAndHidesOnItsButtonOrLeavingTheLevel()
	{
		Play(1).Click("Got it");
		Assert.DoesNotContain("HowToPlay", Screen);
		Assert.Equal(GameState.Playing, Singleton<GameplayManager>.Instance.gameState);
		Scene.Click("Reload");
		Assert.Contains("HowToPlay", Screen);
		Scene.Click("Home");
		Assert.DoesNotContain("HowToPlay", Screen);
		Scene.Click("1");
		Scene.Swipe(5, 9, "left");
		Assert.DoesNotContain("HowToPlay", Screen);
		Scene.Click("Next");
		Assert.DoesNotContain("HowToPlay", Screen);
	}

	[Fact]
	public void HintStepsStayWithinTheSolutionAndHintsNeverGoBelowZero()
	{
		Play(1);
		var hints = Singleton<HintManager>.Instance;
		// On level 1 the step index can't move from 0 in either direction, so both calls leave it
		// at 0.
		hints.IncreaseState();
		Assert.Equal(0, PlayerPrefs.GetInt("indexState"));
		hints.DecreaseState();
		Assert.Equal(0, PlayerPrefs.GetInt("indexState"));
		// Claiming a hint with none left must keep the count at 0 rather than -1.
		hints.ClaimPlayerHint();
		Assert.Equal(0, hints.GetCountPlayerHints());
	}
}
