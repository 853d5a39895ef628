/*
 * Plays levels through the scene harness and checks the core rules. A slide moves one cell and
 * spends a turn, illegal slides are refused, unsupported boxes fall, cleared lines explode through
 * pooled effects, a win saves progress, and clearing over the turn limit loses. One test also
 * checks that the camera-edge colliders frame the field after unequal insets.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayTests : SceneTest
{
	[Fact]
	public void StartPlaysTheFirstLevelThroughToTheFinishDialog()
	{
		Launch();
		Scene.Run("click Play");
		Assert.Contains("Page 1", Screen);
		Scene.Run("click 1");
		Assert.Contains("Level: Lvl. 1", Screen);
		Assert.Contains("Turns: Turns 0/1", Screen);
		// The first level also shows the how-to-play panel.
		Assert.Contains("HowToPlay", Screen);
		Assert.Equal("__$$_$_", Row(9));

		Scene.Run("swipe 5 9 left");
		Assert.Null(Row(9));
		Assert.Contains("Finish", Screen);
	}

	[Fact]
	public void SlideMovesOneCellAndCountsATurn()
	{
		Play(1).Swipe(5, 9, "right");
		Assert.Equal("__$$__$", Row(9));
		Assert.Contains("Turns: Turns 1/1", Screen);
	}

	[Fact]
	public void SlideIsRefusedIntoAWallUpIntoAirAndOffTheBox()
	{
		Play(1).Swipe(5, 9, "right");
		// Each of these three swipes is refused: into the right wall, up into empty space, and
		// from the empty cell at column 4, so the row and the counter stay as they were after the
		// first move.
		Scene.Swipe(6, 9, "right");
		Scene.Swipe(6, 9, "up");
		Scene.Swipe(4, 9, "left");
		Assert.Equal("__$$__$", Row(9));
		Assert.Contains("Turns: Turns 1/1", Screen);
	}

	[Fact]
	public void WallsFrameAFieldInsetByUnequalOffsets()
	{
		Launch();
		var field = Singleton<GameField>.Instance;
		(field.isCenterGrid, field.offsetTopLeft, field.offsetBottomRight) = (false, new Vector2(2, 1), Vector2.zero);
		var walls = Object.FindObjectOfType<CollidersOnCamera>();
		// Start is private and builds the colliders, so it is invoked by reflection to rebuild
		// them with the new settings.
		typeof(CollidersOnCamera).GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(walls, null);
		Vector2 topLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 1)), bottomRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 0));
		// Side walls are centred half a depth outside the field edge, so colDepth/2 is added or
		// subtracted to reach the edge, while the top wall sits a full depth below the inset edge.
		Assert.Equal(topLeft.x + 2, walls.leftCollider.transform.position.x + walls.colDepth / 2, 3);
		Assert.Equal(bottomRight.x, walls.rightCollider.transform.position.x - walls.colDepth / 2, 3);
		Assert.Equal(topLeft.y - 1 + walls.colDepth, walls.topCollider.transform.position.y, 3);
		Assert.Equal(bottomRight.y, walls.bottomCollider.transform.position.y, 3);
	}

	[Fact]
	public void BoxWithoutSupportFallsAndLinesAboveClose()
	{
		Play(3).Swipe(3, 9, "right");
		Assert.Equal("_______", Row(8));
		Assert.Equal("__$_$$_", Row(9));
		Assert.Contains("audio: SoundManager plays explode", Output.ToString());
	}

	[Fact]
	public void SwapTradesTwoBoxesForOneTurnAndClearsBothLines()
	{
		Play(2).Swipe(3, 9, "right");
		Assert.Null(Row(9));
		// A swap clears two lines at once, so exactly two explode sounds are logged.
		Assert.Equal(2, Output.ToString().Split('\n').Count(l => l.Contains("plays explode")));
		Assert.Contains("Finish", Screen);
	}

	[Fact]
	public void ExplosionsComeFromThePoolAndGoBackWhenTheirClipEnds()
	{
		Play(1);
		var pool = Singleton<ExplodePoolManager>.Instance.pooledObjects;
		var first = pool[0];
		Scene.Swipe(5, 9, "left");
		// After the win every effect is inactive again, the pool still holds 10 objects, and the
		// list has been reordered so the first object is no longer at index 0.
		Assert.All(pool, e => Assert.False(e.activeSelf));
		Assert.Equal(10, pool.Count);
		Assert.NotSame(first, pool[0]);
	}

	[Fact]
	public void WinSavesTheLevelUnlocksTheNextAndNextStartsIt()
	{
		Play(1).Swipe(5, 9, "left");
		Assert.Equal(StatusLevel.Complete, Singleton<LevelManager>.Instance.GetLevelStatus(0));
		Assert.Equal(StatusLevel.Open, Singleton<LevelManager>.Instance.GetLevelStatus(1));
		Scene.Click("Next");
		Assert.Contains("Level: Lvl. 2", Screen);
		Assert.Contains("Turns: Turns 0/1", Screen);
	}

	[Fact]
	public void ClearingOverTheLimitLosesAndDoneShowsOnlyForACompletedLevel()
	{
		// Three moves on a one-turn level clear the board over the limit and show the lose dialog;
		// Done is hidden because the level is not complete.
		Play(1).Swipe(5, 9, "right");
		Scene.Swipe(6, 9, "left");
		Scene.Swipe(5, 9, "left");
		Assert.Contains("Lose", Screen);
		Assert.DoesNotContain("Done", Screen);

		// Marking level 0 complete directly in PlayerPrefs makes the same loss offer Done, which
		// moves on to level 2.
		PlayerPrefs.SetInt("levelInfo__0", (int)StatusLevel.Complete);
		Scene.Click("Reload");
		Scene.Swipe(5, 9, "right");
		Scene.Swipe(6, 9, "left");
		Scene.Swipe(5, 9, "left");
		Scene.Click("Done");
		Assert.Contains("Level: Lvl. 2", Screen);
	}
}
