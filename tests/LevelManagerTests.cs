/*
 * Checks level statuses on a fresh launch: level 0 starts open and the rest locked, and unlocking
 * opens a level without overwriting a completed one.
 */
using Xunit;

public class LevelManagerTests : SceneTest
{
	[Fact]
	public void LocksUnlocksAndCompletesOverSavedProgress()
	{
		Launch();
		var levels = Singleton<LevelManager>.Instance;
		Assert.Equal(StatusLevel.Open, levels.GetLevelStatus(0));
		Assert.Equal(StatusLevel.Locked, levels.GetLevelStatus(1));

		levels.UnlockLevel(1);
		Assert.Equal(StatusLevel.Open, levels.GetLevelStatus(1));
		levels.SetLevelCompleted(1);
		levels.UnlockLevel(1);
		Assert.Equal(StatusLevel.Complete, levels.GetLevelStatus(1));

		// Unlocking index 99 ends up opening level 3, the last one, while level 2 stays locked.
		levels.UnlockLevel(99);
		Assert.Equal(StatusLevel.Open, levels.GetLevelStatus(3));
		Assert.Equal(StatusLevel.Locked, levels.GetLevelStatus(2));
	}
}
