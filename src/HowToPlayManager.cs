/*
 * Shows a tutorial window when the level it is tied to starts, and saves a flag for each window
 * that has been shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class HowToPlayManager : Singleton<HowToPlayManager>
{
	public HowToPlayWindow[] howToPlayWindows;
	private bool[] levelShowing;

	void Start()
	{
		for (int i = 0; i < howToPlayWindows.Length; i++)
			howToPlayWindows[i].window.SetActive(false);

		levelShowing = PlayerPrefsX.GetBoolArray("SHOWING_HOW_TO_PLAY_ON_LEVELS", false, howToPlayWindows.Length);

	}

	public void OnLevelStart()
	{
		int currentLevel = PlayerPrefsX.GetInt("selectedLevel", 0);
		for (int i = 0; i < howToPlayWindows.Length; i++)
		{
			// levelNumber is compared with the 0-based selectedLevel, and only the first matching
			// window opens.
			if (howToPlayWindows[i].levelNumber == currentLevel)
			{
				howToPlayWindows[i].window.SetActive(true);

				levelShowing[i] = true;
				PlayerPrefsX.SetBoolArray("SHOWING_HOW_TO_PLAY_ON_LEVELS", levelShowing);

				howToPlayWindows[i].closeWindowButton.onClick.RemoveAllListeners();
				// break follows right away, so the captured i still holds this window's index when
				// the button is clicked. Closing puts the game back in Playing.
				howToPlayWindows[i].closeWindowButton.onClick.AddListener(() =>
				{
					Singleton<GameplayManager>.Instance.gameState = GameState.Playing;
					howToPlayWindows[i].window.SetActive(false);
				});
				break;
			}
		}
	}

	public void HideAllWindow()
	{
		for (int i = 0; i < howToPlayWindows.Length; i++)
			howToPlayWindows[i].window.SetActive(false);
	}
}
