/*
 * Checks music and sound effects through the output log and the Music audio source. The main theme
 * loops at the saved volume, and the Music button flips the volume, icon tint and saved choice.
 * Fades follow the saved choice over about a second, and gameplay actions play their own clips.
 */
using UnityEngine;
using Xunit;

public class SoundTests : SceneTest
{
	/// <summary>
	/// The AudioSource sits on the child named Music under the MusicManager object.
	/// </summary>
	static AudioSource Music => Object.FindObjectOfType<MusicManager>().transform.Find("Music").GetComponent<AudioSource>();

	[Fact]
	public void LaunchPlaysAMainTrackLoopingAtTheSavedVolume()
	{
		Launch();
		// Either of two main-theme tracks may be chosen, so the pattern accepts 1 or 2.
		Assert.Matches("audio: Music plays main theme [12] looping at volume 1", Output.ToString());
		Assert.Equal(1f, Music.volume);

		PlayerPrefsX.SetBool("musicOn", false);
		Launch();
		Assert.Equal(0f, Music.volume);
	}

	[Fact]
	public void TheMusicButtonFlipsMusicItsIconAndTheSavedChoice()
	{
		Launch().Click("Music");
		Assert.Contains("Icon RGBA(0.500, 0.500, 0.500, 1.000)", Screen);
		Assert.Equal(0f, Music.volume);
		Assert.False(PlayerPrefsX.GetBool("musicOn", true));

		Scene.Click("Music");
		Assert.Contains("Icon RGBA(1.000, 1.000, 1.000, 1.000)", Screen);
		Assert.Equal(1f, Music.volume);
	}

	[Fact]
	public void FadesMoveTheVolumeOverAboutASecondWhenTheChoiceDisagrees()
	{
		Launch();
		// The saved choice is turned off first, because a fade moves the volume only when it
		// disagrees with the saved choice.
		PlayerPrefsX.SetBool("musicOn", false);
		Singleton<MusicManager>.Instance.FadeOut();
		// Half a second in, the volume must lie between the two ends, which shows the change is
		// gradual.
		EngineLoop.Run(0.5f);
		Assert.InRange(Music.volume, 0.1f, 0.9f);
		EngineLoop.Run(2f);
		Assert.Equal(0f, Music.volume);

		PlayerPrefsX.SetBool("musicOn", true);
		Singleton<MusicManager>.Instance.FadeIn();
		EngineLoop.Run(2.5f);
		Assert.Equal(1f, Music.volume);
	}

	[Fact]
	public void ClickExplodeHintMoveAndLandingSoundsPlay()
	{
		// One hint is granted in advance so that Show hint has something to play.
		PlayerPrefs.SetInt("playerHints", 1);
		Play(3);
		Assert.Contains("audio: SoundManager plays click", Output.ToString());
		// Loading level 3 must not play a landing sound before any move.
		Assert.DoesNotContain("landing", Output.ToString());

		Scene.Swipe(3, 9, "right");
		Assert.Contains("audio: Block 1 plays move", Output.ToString());
		Assert.Contains("audio: Block 2 plays move", Output.ToString());
		Assert.Contains("audio: SoundManager plays explode", Output.ToString());
		Assert.Contains("audio: Block 1 plays landing", Output.ToString());

		Scene.Click("Hint");
		Scene.Click("Show hint");
		Assert.Contains("audio: SoundManager plays hint", Output.ToString());
	}
}
