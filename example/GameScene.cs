using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using CyneVik.GameConstructor;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the game scripts: builds the scene as the Unity scene holds it, runs
/// its frames, feeds the typed commands to the input and prints what the screen shows.
/// </summary>
public class GameScene
{
	/// <summary>Where Levels.WriteHint writes the levels, relative to the repo root.</summary>
	public const string LevelsFile = "Assets/MoveTheBox/Levels/ScriptObj/serializableObj.txt";
	const float SecondsPerCommand = 3f;
	GameObject canvas;

	public static GameScene Build(bool testMode, bool godmode)
	{
		EngineLoop.Reset();
		Application.bundleIdentifier = "com.example.blockpuzzle";
		var scene = new GameScene();
		var root = new GameObject("Scene");
		root.SetActive(false);
		var prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);

		var camera = Add<Camera>(root, "Main Camera");
		camera.tag = "MainCamera";
		camera.orthographicSize = 6.4f;
		camera.transform.position = new Vector3(0, 0, -10);

		var constructor = Add<GameConstructor>(root, "GameConstructor");
		constructor.testMode = testMode;
		constructor.godmode = godmode;
		constructor.musicMain = new List<AudioClip> { Clip("main theme 1"), Clip("main theme 2") };
		var sounds = Node(root, "SoundManager", typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>();
		(sounds.clickSound, sounds.explodeSound, sounds.hintSound) = (Clip("click"), Clip("explode"), Clip("hint"));
		Add<MusicManager>(root, "MusicManager");
		Add<EasyTouch>(root, "EasyTouch");
		Add<CheatcodeManager>(root, "CheatcodeManager");
		Add<Levels>(root, "Levels").levels = JsonConvert.DeserializeObject<List<Level>>(File.ReadAllText(LevelsFile));

		var field = Add<GameField>(root, "GameField");
		field.sizeGrid = new Vector2(7, 10);
		field.cellsSize = new Vector2(1, 1);
		field.isCenterGrid = true;
		field.blockContainer = Node(field.gameObject, "Blocks").transform;
		field.blocksPrefab = Enumerable.Range(1, 6).Select(i => BlockPrefab(prefabs, i)).ToArray();
		var walls = Add<CollidersOnCamera>(root, "Walls");
		(walls.topCollider, walls.bottomCollider, walls.leftCollider, walls.rightCollider) = (Wall(walls), Wall(walls), Wall(walls), Wall(walls));

		var pool = Add<ExplodePoolManager>(root, "ExplodePool");
		pool.parentPool = pool.gameObject;
		pool.explodeBlockPrefab = Node(prefabs, "Explosion", typeof(ExplodedAnimationController), typeof(UnityEngine.Animation));
		var animation = pool.explodeBlockPrefab.GetComponent<UnityEngine.Animation>();
		(animation.clipLength, animation.endEventFunction) = (0.5f, "PushInPool");

		var hints = Add<HintManager>(root, "HintManager");
		hints.hintV = Node(hints.gameObject, "HintVertical");
		hints.hintH = Node(hints.gameObject, "HintHorizontal");
		hints.hintV.SetActive(false);
		hints.hintH.SetActive(false);

		var canvas = scene.canvas = Node(root, "Canvas");
		var game = Add<GameplayManager>(root, "GameplayManager");
		game.eachLevelRateUs = 2;
		game.countHintsForAds = 5;
		game.gamePlayImitator = Node(canvas, "Background");

		game.mainMenuPanel = Panel(canvas, "MainMenu");
		Button(game.mainMenuPanel, "Play", game.OpenSelectLevelPanel);
		Button(game.mainMenuPanel, "More games", game.MoreGames);
		var music = Button(game.mainMenuPanel, "Music", null).gameObject.AddComponent<MusicColorUpdater>();
		music.changeColorSprite = Add<Image>(music.gameObject, "Icon");
		(music.musicOnColor, music.musicOffColor) = (new Color(1, 1, 1), new Color(0.5f, 0.5f, 0.5f));

		var levelManager = Add<LevelManager>(root, "LevelManager");
		game.selectLevelPanel = Panel(canvas, "SelectLevel");
		levelManager.countLevelItemsPerPage = 3;
		levelManager.pagesContainer = (RectTransform)Node(game.selectLevelPanel, "Pages", typeof(RectTransform)).transform;
		levelManager.prevPageButton = Arrows(Button(game.selectLevelPanel, "Previous page", levelManager.PrevLevelPage));
		levelManager.nextPageButton = Arrows(Button(game.selectLevelPanel, "Next page", levelManager.NextPageLevel));
		var page = Add<PageItemPrefab>(prefabs, "Page");
		page.pageText = Label(page.gameObject, "Title");
		page.levelContainer = Node(page.gameObject, "Levels");
		levelManager.pagePrefab = page.gameObject;
		var item = Node(prefabs, "Level", typeof(Button), typeof(LevelItemPrefab)).GetComponent<LevelItemPrefab>();
		item.levelNumberText = Label(item.gameObject, "Number");
		item.lockImage = Node(item.gameObject, "Locked");
		item.completeImage = Node(item.gameObject, "Complete");
		levelManager.levelItemPrefab = item.gameObject;

		game.inGameMenuPanel = Panel(canvas, "InGameMenu");
		game.levelNumberText = Label(game.inGameMenuPanel, "Level");
		game.turnCountText = Label(game.inGameMenuPanel, "Turns");
		Button(game.inGameMenuPanel, "Undo", game.UndoButton);
		Button(game.inGameMenuPanel, "Reload", game.ReloadGame);
		Button(game.inGameMenuPanel, "Hint", game.OpenHintPanel);
		Button(game.inGameMenuPanel, "Home", game.GoHome);

		game.hintPopupPanel = Panel(canvas, "HintPopup");
		game.hintCountText = Label(game.hintPopupPanel, "Count");
		game.showHintButton = Button(game.hintPopupPanel, "Show hint", null);
		game.activeHintOnButtonText = Label(game.showHintButton.gameObject, "Active", "Show hint").gameObject;
		game.inactiveHintOnButtonText = Label(game.showHintButton.gameObject, "Inactive", "No hints").gameObject;
		game.seeAdsForHintButton = Button(game.hintPopupPanel, "Watch ad", null);
		game.countForAdsText = Label(game.seeAdsForHintButton.gameObject, "Reward");
		game.closeHintPopupButton = Button(game.hintPopupPanel, "Close", null);

		game.finishPanel = Panel(canvas, "Finish");
		game.nextLevelButton = Button(game.finishPanel, "Next", null);
		Button(game.finishPanel, "Home", game.GoHome);
		game.completeGamePanel = Panel(canvas, "CompleteGame");
		Label(game.completeGamePanel, "Title", "All levels complete");
		Button(game.completeGamePanel, "Resume", game.ResumeGame).onClick.AddListener(() => game.completeGamePanel.SetActive(false));
		Button(game.completeGamePanel, "Home", game.GoHome);
		game.losePanel = Panel(canvas, "Lose");
		game.doneButtonLosePopup = Button(game.losePanel, "Done", null);
		Button(game.losePanel, "Reload", game.ReloadGame);
		Button(game.losePanel, "Home", game.GoHome);
		game.rateUsPanel = Panel(canvas, "RateUs");
		Button(game.rateUsPanel, "Rate", game.RateUs);
		game.closeRateUsButton = Button(game.rateUsPanel, "Close", null);

		var howToPlay = Panel(canvas, "HowToPlay");
		Label(howToPlay, "Text", "Swipe a box to move it; three of a kind in a line explode");
		Add<HowToPlayManager>(root, "HowToPlayManager").howToPlayWindows = new[]
		{
			new HowToPlayWindow { window = howToPlay, closeWindowButton = Button(howToPlay, "Got it", null), levelNumber = 0 },
		};

		root.SetActive(true);
		EngineLoop.Run(1f);
		return scene;
	}

	static GameObject Node(GameObject parent, string name, params Type[] components)
	{
		var go = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray());
		go.transform.SetParent(parent.transform, false);
		foreach (var type in components.Where(t => t != typeof(RectTransform)))
			go.AddComponent(type);
		return go;
	}

	static T Add<T>(GameObject parent, string name) where T : Component => Node(parent, name, typeof(T)).GetComponent<T>();

	static GameObject Panel(GameObject parent, string name)
	{
		var panel = Node(parent, name);
		panel.SetActive(false);
		return panel;
	}

	static Button Button(GameObject parent, string name, Action onClick)
	{
		var button = Add<Button>(parent, name);
		if (onClick != null)
			button.onClick.AddListener(onClick);
		return button;
	}

	static Text Label(GameObject parent, string name, string text = "")
	{
		var label = Add<Text>(parent, name);
		label.text = text;
		return label;
	}

	static GameObject Arrows(Button button)
	{
		Node(button.gameObject, "ArrowActive");
		Node(button.gameObject, "ArrowPassive");
		return button.gameObject;
	}

	/// <summary>A blank half-second clip.</summary>
	static AudioClip Clip(string name) => AudioClip.Create(name, 22050, 1, 44100, false);

	static BoxCollider2D Wall(CollidersOnCamera walls)
	{
		var wall = Add<BoxCollider2D>(walls.gameObject, "Wall");
		wall.tag = "BorderCollider";
		return wall;
	}

	static GameObject BlockPrefab(GameObject prefabs, int type)
	{
		var block = Node(prefabs, "Block " + type, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(AudioSource), typeof(BlockSoundController), typeof(BlockController));
		var sound = block.GetComponent<BlockSoundController>();
		(sound.moveSound, sound.fallingSound) = (Clip("move"), Clip("landing"));
		return block;
	}

	/// <summary>Runs one typed command: click NAME, swipe COL ROW DIRECTION, key KEY or wait SECONDS.</summary>
	public void Run(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words.FirstOrDefault())
			{
				case "click":
					if (!Click(string.Join(" ", words.Skip(1))))
						Console.WriteLine("no active button " + string.Join(" ", words.Skip(1)));
					return;
				case "swipe":
					Swipe(int.Parse(words[1]), int.Parse(words[2]), words[3]);
					return;
				case "key":
					Key(Enum.Parse<KeyCode>(words[1]));
					return;
				case "wait":
					EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
					return;
				case null:
					return;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
		}
		Console.WriteLine("commands: click NAME | swipe COL ROW left|right|up|down | key Escape|K | wait SECONDS");
	}

	/// <summary>Clicks the first active button with that name or text, then runs frames.</summary>
	public bool Click(string name)
	{
		var button = Active(canvas).Select(g => g.GetComponent<Button>())
			.FirstOrDefault(b => b != null && (b.name == name || Active(b.gameObject).Any(g => g.GetComponent<Text>()?.text == name)));
		button?.onClick.Invoke();
		EngineLoop.Run(SecondsPerCommand);
		return button != null;
	}

	/// <summary>Drags the pointer from the centre of a cell (row 0 at the top) one cell that way, then runs frames.</summary>
	public void Swipe(int col, int row, string direction)
	{
		var field = Singleton<GameField>.Instance;
		Vector3 step = direction switch
		{
			"left" => Vector3.left * field.cellsSize.x,
			"right" => Vector3.right * field.cellsSize.x,
			"up" => Vector3.up * field.cellsSize.y,
			"down" => Vector3.down * field.cellsSize.y,
			_ => throw new ArgumentException(direction),
		};
		var cell = field.GetBlockPosition(new Point(col, row));
		for (int i = 0; i <= 5; i++)
		{
			Input.SetPointer(Camera.main.WorldToScreenPoint(cell + step * (i / 5f)), true);
			EngineLoop.RunFrame();
		}
		Input.SetPointer(Camera.main.WorldToScreenPoint(cell + step), false);
		EngineLoop.Run(SecondsPerCommand);
	}

	public void Key(KeyCode key)
	{
		Input.ReleaseKey(key);
		EngineLoop.Run(SecondsPerCommand);
	}

	static IEnumerable<GameObject> Active(GameObject go)
	{
		if (!go.activeInHierarchy)
			yield break;
		yield return go;
		for (int i = 0; i < go.transform.childCount; i++)
			foreach (var child in Active(go.transform.GetChild(i).gameObject))
				yield return child;
	}

	/// <summary>The active UI with texts and image colours, the board when blocks are on it, and a shown hint.</summary>
	public string Screen()
	{
		var screen = new StringBuilder();
		PrintUi(canvas, "", screen);
		var field = Singleton<GameField>.Instance;
		var blocks = field.observerObjects?.Where(b => b != null && b.onBoard).ToList();
		if (blocks?.Count > 0)
		{
			var rows = Enumerable.Range(0, (int)field.sizeGrid.y).Select(_ => new StringBuilder(new string('_', (int)field.sizeGrid.x))).ToArray();
			foreach (var block in blocks)
			{
				var point = field.GetPoint(block.transform.position);
				rows[point.y][point.x] = Symbols.symbols[(int)block.typeBlock];
			}
			for (int y = 0; y < rows.Length; y++)
				screen.AppendLine("board " + y + " " + rows[y]);
		}
		var hints = Singleton<HintManager>.Instance;
		if (hints.hintV.activeSelf)
		{
			var below = field.GetPoint(hints.hintV.transform.position + Vector3.down * field.cellsSize.y / 2f);
			screen.AppendLine($"hint: ({below.x},{below.y - 1}) and ({below.x},{below.y})");
		}
		if (hints.hintH.activeSelf)
		{
			var right = field.GetPoint(hints.hintH.transform.position + Vector3.right * field.cellsSize.x / 2f);
			screen.AppendLine($"hint: ({right.x - 1},{right.y}) and ({right.x},{right.y})");
		}
		return screen.ToString();
	}

	static void PrintUi(GameObject go, string indent, StringBuilder screen)
	{
		if (!go.activeInHierarchy)
			return;
		var text = go.GetComponent<Text>();
		var image = go.GetComponent<Image>();
		screen.AppendLine(indent + go.name + (text != null ? ": " + text.text : "") + (image != null ? " " + image.color : ""));
		for (int i = 0; i < go.transform.childCount; i++)
			PrintUi(go.transform.GetChild(i).gameObject, indent + "  ", screen);
	}
}
