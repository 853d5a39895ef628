/*
 * Drives the screen flow of a block-moving puzzle. It switches between the main menu, level
 * select, play, finish, fail, hint and rate panels, and each switch sets gameState, usually sets
 * Time.timeScale, and hides the other windows first. The current level, the hint step, the hint
 * count and level progress live in PlayerPrefsX keys such as selectedLevel and indexState, which
 * LevelManager, HintManager and HowToPlayManager also read. Dialog buttons are rebound each time a
 * dialog opens, so they act on the level that is current at that moment. WriteInHistory pushes a
 * snapshot of the board and the turn count, and UndoButton pops the newest one back.
 */
using System.Collections.Generic;
using UnityEngine;
using CyneVik.GameConstructor;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameplayManager : Singleton<GameplayManager>
{
	/// <summary>
	/// Current screen. Update reads it to route the Escape key, and dialogs and HowToPlayManager
	/// overwrite it when they open or close.
	/// </summary>
	public GameState gameState = GameState.MainMenu;
	/// <summary>
	/// On finish, the rate prompt can appear for every level index that is a non-zero multiple of
	/// this value; with 10, finishing indexes 10, 20 and 30 does. It is used as a modulus divisor,
	/// so it must not be zero.
	/// </summary>
	[SerializeField]
	[Tooltip("После каждого каждого н-уровня показывать кнопку оценить")]
	public int eachLevelRateUs = 10;
	/// <summary>
	/// Number of hints granted per rewarded ad, or per click in godmode. It is also shown on the
	/// hint popup as "+N hints".
	/// </summary>
	[SerializeField]
	[Tooltip("После каждого каждого н-уровня показывать кнопку оценить")]
	public int countHintsForAds = 5;
	public bool allowedMoveBlock = true;

	/// <summary>
	/// Shown behind the main menu and level-select screens and hidden by HideAllWindows, so it is
	/// off while a level is played.
	/// </summary>
	[SerializeField]
	[Header("GUI")]
	public GameObject gamePlayImitator;

	[SerializeField]
	public GameObject mainMenuPanel;
	[SerializeField]
	public GameObject selectLevelPanel;
	[SerializeField]
	public GameObject inGameMenuPanel;
	[SerializeField]
	public GameObject hintPopupPanel;
	[SerializeField]
	public GameObject finishPanel;
	[SerializeField]
	public GameObject completeGamePanel;
	[SerializeField]
	public GameObject losePanel;
	[SerializeField]
	public GameObject rateUsPanel;

	[SerializeField]
	[Space(10)]
	public Text levelNumberText;
	[SerializeField]
	public Text turnCountText;
	[SerializeField]
	public Text hintCountText;
	[SerializeField]
	public Text countForAdsText;

	[SerializeField]
	public GameObject activeHintOnButtonText;
	[SerializeField]
	public GameObject inactiveHintOnButtonText;

	[Space(10)]
	[SerializeField]
	public Button nextLevelButton;
	[SerializeField]
	public Button closeRateUsButton;
	[SerializeField]
	public Button doneButtonLosePopup;
	[SerializeField]
	public Button seeAdsForHintButton;
	[SerializeField]
	public Button closeHintPopupButton;
	[SerializeField]
	public Button showHintButton;

	/// <summary>
	/// Stack of per-move snapshots. The last element is the newest move and the one UndoButton
	/// restores.
	/// </summary>
	public List<UndoData> undoHistoryList;


	/// <summary>
	/// In test mode neither setup nor the main menu runs, so the history list is not created here;
	/// WriteInHistory also returns early in that mode.
	/// </summary>
	void Start()
	{
		if (!SingletonPrefab<GameConstructor>.Instance.testMode)
		{
			ConfigGame();
			OpenMainMenu();
		}
	}

	/// <summary>
	/// Each launch resets the saved current level and hint step to 0 and starts with an empty undo
	/// history.
	/// </summary>
	private void ConfigGame()
	{
		undoHistoryList = new List<UndoData>();
		PlayerPrefsX.SetInt("selectedLevel", 0);
		PlayerPrefsX.SetInt("indexState", 0);
	}


	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape steps back one screen: from a level to level select, and from level select to
			// the main menu. Any other state ignores it.
			switch (gameState)
			{
				case GameState.MainMenu:
					break;
				case GameState.SelectLevel:
					OpenMainMenu();
					break;
				case GameState.Playing:
					OpenSelectLevelPanel();
					break;
			}

		}
	}

	/// <summary>
	/// Each screen opener calls this first, so only the panel it enables afterwards stays visible;
	/// it also closes any how-to-play window.
	/// </summary>
	private void HideAllWindows()
	{
		gamePlayImitator.SetActive(false);
		mainMenuPanel.SetActive(false);
		selectLevelPanel.SetActive(false);
		inGameMenuPanel.SetActive(false);
		finishPanel.SetActive(false);
		rateUsPanel.SetActive(false);
		losePanel.SetActive(false);
		hintPopupPanel.SetActive(false);
		completeGamePanel.SetActive(false);
		Singleton<HowToPlayManager>.Instance.HideAllWindow();
	}

	private void OpenMainMenu()
	{
		// Restores normal time in case a dialog left the game paused.
		Time.timeScale = 1;
		gameState = GameState.MainMenu;

		HideAllWindows();
		mainMenuPanel.SetActive(true);
		gamePlayImitator.SetActive(true);
	}

	public void OpenSelectLevelPanel()
	{
		Time.timeScale = 1;
		gameState = GameState.SelectLevel;

		// Gameplay coroutines are stopped and the board is cleared before leaving play, so nothing
		// keeps running behind the menu. The level list is then rebuilt so newly completed or
		// unlocked levels show their status.
		Singleton<GameField>.Instance.StopAllCoroutines();
		Singleton<GameField>.Instance.ClearLevel();

		HideAllWindows();
		Singleton<LevelManager>.Instance.InitSelectLevelItems();

		selectLevelPanel.SetActive(true);
		gamePlayImitator.SetActive(true);
	}

	public void OpenFinishDialog()
	{
		gameState = GameState.Finish;
		// Pauses the game. StartLevel, reached through the next-level button, sets time back to 1.
		Time.timeScale = 0;

		HideAllWindows();
		int currentLevel = PlayerPrefsX.GetInt("selectedLevel");

		// The rate prompt needs a non-zero index divisible by eachLevelRateUs, no global
		// RATEUS_LATER flag, and no per-level flag from closing the prompt on this same level. It
		// opens first and sets gameState to RateUs; the finish or completion panel below is then
		// enabled on top, because the prompt's window hiding has already run.
		if (currentLevel != 0 && (currentLevel % eachLevelRateUs == 0) &&
			!PlayerPrefsX.GetBool("RATEUS_LATER", false) && !PlayerPrefsX.GetBool("rateUslaterInLevel_" + currentLevel, false))
		{
			OpenRateUsPanel(true);
		}

		// The completion panel shows once: on the last index (49 with 50 levels) while
		// FINISH_GAME_LATER is unset. Later finishes of the last level take the other branch,
		// where SetNextLevel clamps to that same level.
		if (currentLevel + 1 == Singleton<Levels>.Instance.levels.Count && !PlayerPrefsX.GetBool("FINISH_GAME_LATER", false))
		{
			//Game completed
			PlayerPrefsX.SetBool("FINISH_GAME_LATER", true);
			Singleton<LevelManager>.Instance.SetLevelCompleted(currentLevel);
			completeGamePanel.SetActive(true);

			AppMetrica.Instance.ReportEvent("gameFinished");
		}
		else
		{

			// Listeners are cleared before one is added, so repeated finishes do not stack
			// handlers. The handler advances selectedLevel and starts the new level.
			nextLevelButton.onClick.RemoveAllListeners();
			nextLevelButton.onClick.AddListener(() =>
			{
				SingletonPrefab<SoundManager>.Instance.PlayClickSound();
				Singleton<LevelManager>.Instance.SetNextLevel();
				StartLevel();
			});
			finishPanel.SetActive(true);
		}

		// Progress is saved in both branches: this level is marked Complete and the next one is
		// opened, which UnlockLevel clamps to the last level.
		Singleton<LevelManager>.Instance.SetLevelCompleted(currentLevel);
		Singleton<LevelManager>.Instance.UnlockNextLevel();
	}

	public void OpenFailedDialog()
	{
		gameState = GameState.Failed;

		HideAllWindows();

		int currentLevel = PlayerPrefsX.GetInt("selectedLevel", 0);
		// The Done button, which skips to the next level, appears only when the failed level was
		// completed earlier.
		if (Singleton<LevelManager>.Instance.GetLevelStatus(currentLevel) == StatusLevel.Complete)
		{
			doneButtonLosePopup.gameObject.SetActive(true);
			doneButtonLosePopup.onClick.RemoveAllListeners();
			doneButtonLosePopup.onClick.AddListener(() =>
			{
				SingletonPrefab<SoundManager>.Instance.PlayClickSound();
				Singleton<LevelManager>.Instance.SetNextLevel();
				StartLevel();
			});
		}
		else
		{
			doneButtonLosePopup.gameObject.SetActive(false);
		}
		losePanel.SetActive(true);
	}

	public void StartLevel()
	{
		Time.timeScale = 1;
		gameState = GameState.Playing;
		// The ad manager is asked for a video on every level start, including restarts through
		// ReloadGame and the next-level and Done buttons.
		AdManager.Instance.ShowVideoSkippableOrFull();

		HideAllWindows();
		inGameMenuPanel.SetActive(true);

		// Windows are hidden before HowToPlayManager.OnLevelStart runs, so its tutorial window for
		// this level stays open. HintManager.OnLevelStart resets the hint step to 0 before the
		// field is built.
		Singleton<HowToPlayManager>.Instance.OnLevelStart();
		Singleton<HintManager>.Instance.OnLevelStart();
		Singleton<GameField>.Instance.InitGameField();

		// selectedLevel is 0-based, so index 0 is labelled Lvl. 1.
		levelNumberText.text = "Lvl. " + (PlayerPrefsX.GetInt("selectedLevel", 0) + 1);
		UpdateTurnText();
	}

	public void OpenHintPanel()
	{
		gameState = GameState.Hint;
		hintCountText.text = "You have " + Singleton<HintManager>.Instance.GetCountPlayerHints() + " hints";

		countForAdsText.text = "+" + countHintsForAds + " hints";

		// This method runs again after hints are granted, so all three buttons are cleared before
		// binding to avoid duplicate handlers.
		seeAdsForHintButton.onClick.RemoveAllListeners();
		closeHintPopupButton.onClick.RemoveAllListeners();
		showHintButton.onClick.RemoveAllListeners();

		// In godmode hints are granted at once. Otherwise the ad manager gets three callbacks: the
		// first two grant hints and the third does nothing. Reopening the panel refreshes the
		// count text and binds the show-hint button now that hints exist.
		seeAdsForHintButton.onClick.AddListener(() =>
		{
            if (SingletonPrefab<GameConstructor>.Instance.godmode)
			{
				Singleton<HintManager>.Instance.AddPlayerHint(countHintsForAds);
				hintPopupPanel.SetActive(false);
				OpenHintPanel();
			}
			else
			{
                AdManager.Instance.ShowVideoRewarded(() => {
                    Singleton<HintManager>.Instance.AddPlayerHint(countHintsForAds);
                    hintPopupPanel.SetActive(false);
                    OpenHintPanel();
                }, () => {
                    Singleton<HintManager>.Instance.AddPlayerHint(countHintsForAds);
                    hintPopupPanel.SetActive(false);
                    OpenHintPanel();
                }, () => {
                });
			}
		});

		// Closing without a hint returns to play and restarts the gameplay coroutine on the field.
		closeHintPopupButton.onClick.AddListener(() =>
		{
			SingletonPrefab<SoundManager>.Instance.PlayClickSound();
			hintPopupPanel.SetActive(false);
			gameState = GameState.Playing;

			Singleton<GameField>.Instance.RestartGameplayCoroutine();
		});

		// With no hints, the show-hint button keeps no listener, since it was cleared above, and
		// only the inactive label shows.
		if (Singleton<HintManager>.Instance.GetCountPlayerHints() > 0)
		{
			activeHintOnButtonText.SetActive(true);
			inactiveHintOnButtonText.SetActive(false);


			showHintButton.onClick.AddListener(() =>
			{

				Time.timeScale = 1;
				gameState = GameState.Playing;

				HideAllWindows();
				inGameMenuPanel.SetActive(true);

				// Order matters: ShowHint reads the current indexState, then one hint is spent and
				// the step advances to the next saved state.
				Singleton<GameField>.Instance.InitGameField();
				Singleton<HintManager>.Instance.ShowHint();
				Singleton<HintManager>.Instance.ClaimPlayerHint();
				Singleton<HintManager>.Instance.IncreaseState();
				UpdateTurnText();
				SingletonPrefab<SoundManager>.Instance.PlayHintSound();
			});

		}
		else
		{
			activeHintOnButtonText.SetActive(false);
			inactiveHintOnButtonText.SetActive(true);
		}
		hintPopupPanel.SetActive(true);
	}


	/// <summary>
	/// fromGame is true only when OpenFinishDialog opens the panel. The panel pauses time, and
	/// closing it sets time back to 1.
	/// </summary>
	private void OpenRateUsPanel(bool fromGame = false)
	{
		Time.timeScale = 0;
		gameState = GameState.RateUs;

		HideAllWindows();
		rateUsPanel.SetActive(true);

		closeRateUsButton.onClick.RemoveAllListeners();

		closeRateUsButton.onClick.AddListener(() =>
		{
			Time.timeScale = 1;
			rateUsPanel.SetActive(false);
			// Closing after a finish records a per-level flag, so this level's finish does not
			// prompt again. The choice made in RateUs suppresses the prompt for all levels.
			if (fromGame)
			{
				gameState = GameState.Finish;
				int currentLevel = PlayerPrefsX.GetInt("selectedLevel", 0);
				PlayerPrefsX.SetBool("rateUslaterInLevel_" + currentLevel, true);
			}
			else
			{
				gameState = GameState.SelectLevel;
			}

			SingletonPrefab<SoundManager>.Instance.PlayClickSound();
		});
	}

	public void UndoButton()
	{
		// Each step puts back the blocks that were on the board before the last move, at their
		// saved positions, and the turn count from then.
		if (undoHistoryList.Count > 0)
		{
			// The newest snapshot is undone first. Each call pops exactly one, and an empty
			// history does nothing.
			int lastIndex = undoHistoryList.Count - 1;
			foreach (BlockController blockController in Singleton<GameField>.Instance.observerObjects)
			{
				int id = blockController.GetInstanceID();
				// Positions are keyed by instance ID; a block missing from the snapshot had already
				// left the board and stays off it.
				if (!undoHistoryList[lastIndex].savedTransformDatas.ContainsKey(id))
					continue;
				blockController.transform.position = undoHistoryList[lastIndex].savedTransformDatas[id];
				blockController.onBoard = true;
				blockController.gameObject.SetActive(true);
			}
			// The hint step goes back with the move, clamped at 0, so the next hint matches the
			// restored board.
			Singleton<HintManager>.Instance.DecreaseState();
			Singleton<GameField>.Instance.currentTurn = undoHistoryList[lastIndex].countTurn;
			UpdateTurnText();
			undoHistoryList.RemoveAt(lastIndex);
		}
	}

	public void ReloadGame()
	{
		Time.timeScale = 1;
		StartLevel();
	}

	public void ResumeGame()
	{
		Time.timeScale = 1;
		gameState = GameState.Playing;
		inGameMenuPanel.SetActive(true);
	}

	public void GoHome()
	{
		// Stops this manager's coroutines; OpenSelectLevelPanel stops the field's coroutines.
		StopAllCoroutines();
		Singleton<GameField>.Instance.ClearLevel();
		OpenSelectLevelPanel();
	}

	public void MoreGames()
	{
		// Opens the Google Play page built from the app's own bundle identifier.
		Application.OpenURL("http://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
	}

	public void RateUs()
	{
		rateUsPanel.SetActive(false);
		// Setting RATEUS_LATER stops OpenFinishDialog from showing the rate prompt again on any
		// level.
		PlayerPrefsX.SetBool("RATEUS_LATER", true);
		Application.OpenURL("http://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
	}

	void OnLevelStart()
	{
	}

	public void UpdateTurnText()
	{
		// Shows the field's turn counters, for example "Turns 3/10".
		turnCountText.text = "Turns " + Singleton<GameField>.Instance.currentTurn + "/" + Singleton<GameField>.Instance.totalTurn;
	}
	/// <summary>
	/// Saves one snapshot of the on-board block positions before a move; undo pops them in reverse order.
	/// </summary>
	public void WriteInHistory()
	{
		// Test mode records no history.
		if (SingletonPrefab<GameConstructor>.Instance.testMode)
			return;
		Dictionary<int, Vector3> savedPositions = new Dictionary<int, Vector3>();
		foreach (BlockController blockController in Singleton<GameField>.Instance.observerObjects)
		{
			// Only blocks still on the board are saved, and UndoButton leaves blocks missing from
			// the snapshot untouched.
			if (blockController.onBoard)
				savedPositions.Add(blockController.GetInstanceID(), blockController.transform.position);
		}
		// The saved turn count is the one before the move, and UndoButton writes it back to the
		// field.
		undoHistoryList.Add(new UndoData { savedTransformDatas = savedPositions, countTurn = Singleton<GameField>.Instance.currentTurn });
	}
}
