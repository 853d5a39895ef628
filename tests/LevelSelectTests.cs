/*
 * Drives the level-select screen through the scene harness. It checks page titles, lock labels and
 * arrow states, that godmode unlocks every level, and that progress survives a PlayerPrefs round
 * trip through a file. It also checks when the rating prompt, store links and game-completion
 * panel appear.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LevelSelectTests : SceneTest
{
	[Fact]
	public void PagesShowStatusesArrowsStayInBoundsAndLockedLevelsDoNothing()
	{
		Launch().Click("Play");
		Assert.Contains("Title: Page 1", Screen);
		// Page 1 lists levels 1 to 3 and only the first is open, so exactly two Locked labels are
		// expected.
		Assert.Equal(2, Regex.Matches(Screen, "Locked").Count);
		// On the first page the previous arrow is passive and the next arrow is active.
		Assert.Matches("Previous page\\s+ArrowPassive\\s+Next page\\s+ArrowActive", Screen);

		// Level 2 is still locked, so clicking it must not start play and no in-game menu appears.
		Scene.Click("2");
		Assert.DoesNotContain("InGameMenu", Screen);

		Scene.Click("Next page");
		// Page 2 is the last page, so this second click must be ignored rather than move past it.
		Scene.Click("Next page");
		Assert.Contains("Title: Page 2", Screen);
		Assert.Contains("Number: 4", Screen);
		Assert.Matches("Previous page\\s+ArrowActive\\s+Next page\\s+ArrowPassive", Screen);

		// The page last shown is kept across a relaunch, so the select screen reopens at page 2.
		Launch().Click("Play");
		Assert.Contains("Title: Page 2", Screen);
		Scene.Click("Previous page");
		Scene.Click("Previous page");
		Assert.Contains("Title: Page 1", Screen);
	}

	[Fact]
	public void GodmodeOpensEveryLevel()
	{
		Launch(godmode: true).Click("Play");
		Assert.DoesNotContain("Locked", Screen);
		Scene.Click("Next page");
		Scene.Click("4");
		Assert.Contains("Level: Lvl. 4", Screen);
	}

	[Fact]
	public void ProgressStaysBetweenRuns()
	{
		// Progress is saved to a temp file, wiped with DeleteAll and loaded back, so only what
		// reached the file can show level 1 complete, level 2 open and level 3 locked.
		string file = Path.GetTempFileName();
		PlayerPrefs.Load(file);
		Play(1).Swipe(5, 9, "left");
		PlayerPrefs.Save();

		PlayerPrefs.DeleteAll();
		PlayerPrefs.Load(file);
		Launch().Click("Play");
		Assert.Matches("Number: 1\\s+Complete\\s+Level\\s+Number: 2\\s+Level\\s+Number: 3\\s+Locked", Screen);
		File.Delete(file);
	}

	[Fact]
	public void RatingShowsOverTheThirdFinishUntilClosedThere()
	{
		Play(3).Key(KeyCode.K);
		// The rating prompt is expected on top of the finish dialog, and closing it there keeps it
		// from coming back on later finishes.
		Assert.Matches("Finish[\\s\\S]*RateUs", Screen);
		Scene.Click("Close");
		Assert.Contains("Finish", Screen);
		Assert.DoesNotContain("RateUs", Screen);

		Play(3).Key(KeyCode.K);
		Assert.DoesNotContain("RateUs", Screen);
	}

	[Fact]
	public void RateAndMoreGamesOpenTheStoreAndRatingNeverAsksAgain()
	{
		Play(3).Key(KeyCode.K);
		// Rate logs the store page and stops the prompt for good; More games then logs the same
		// page a second time.
		Scene.Click("Rate");
		Assert.Contains("url: http://play.google.com/store/apps/details?id=com.example.blockpuzzle", Output.ToString());
		Play(3).Key(KeyCode.K);
		Assert.DoesNotContain("RateUs", Screen);

		Launch().Click("More games");
		Assert.Equal(2, Regex.Matches(Output.ToString(), "url: .*id=com.example.blockpuzzle").Count);
	}

	[Fact]
	public void FinishingTheLastLevelFirstShowsTheCompletionPanelAndReportsIt()
	{
		// Finishing the last level the first time shows the completion panel and logs the
		// analytics event, while replaying it gives the plain finish dialog.
		Play(4).Swipe(3, 9, "up");
		Assert.Null(Row(9));
		Assert.Contains("CompleteGame", Screen);
		Assert.Contains("analytics: gameFinished", Output.ToString());

		Scene.Click("Home");
		Scene.Click("4");
		Scene.Swipe(3, 9, "up");
		Assert.Contains("Finish", Screen);
		Assert.DoesNotContain("CompleteGame", Screen);
	}
}
