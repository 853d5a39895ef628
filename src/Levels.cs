/*
 * Holds the level data and the tools that record level solutions from the live board. Each Level
 * has a fixed-size grid and a list of states, one per turn. Each state holds a cell string per
 * grid square and a JSON list of hint points. WriteHint and UpdateMap use the current
 * selectedLevel and indexState to snapshot block positions into the state being recorded, then
 * write every level out as JSON. Symbols maps a block type's integer value to its cell character.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Text;
using Newtonsoft.Json;

public static class Symbols
{
	//  0 = Nothing
	public static char[] symbols = { ' ', '$', '*', '-', '+', '@', '.' };
}
[Serializable]
public class Levels : Singleton<Levels>
{

	public bool isPaintingMode = false;

	public bool showingChangeRuntime = false;

	public List<Level> levels;

	public GameObject block1_Prefab;
	public GameObject block2_Prefab;
	public GameObject block3_Prefab;
	public GameObject block4_Prefab;
	public GameObject block5_Prefab;
	public GameObject block6_Prefab;
	public Texture2D gridEmpty_Texture;
	public Texture2D block1_Texture;
	public Texture2D block2_Texture;
	public Texture2D block3_Texture;
	public Texture2D block4_Texture;
	public Texture2D block5_Texture;
	public Texture2D block6_Texture;



	public int selected;
	public string[] options = new string[]
	{
		"Option1", "Option2", "Option3"
	};

	public void WriteHint(List<Point> hints)
	{
		int currentLevel = PlayerPrefsX.GetInt("selectedLevel", 0);
		int indexState = PlayerPrefsX.GetInt("indexState", 0);
		// When the step is one past the last state, for example indexState 2 with 2 states, a new
		// state is appended and filled from the board before the hint is attached.
		if (indexState + 1 > levels[currentLevel].states.Count)
		{
			levels[currentLevel].states.Add(new StateField
			{
				levelDef = new string[levels[currentLevel].SizeX * levels[currentLevel].SizeY],
				hintLevel = string.Empty,
				foldoutState = false,
			});
			UpdateMap();
		}

		levels[currentLevel].states[indexState].hintLevel = JsonConvert.SerializeObject(hints);
		// The level's turn count becomes the number of steps recorded so far.
		levels[currentLevel].countTurns = indexState + 1;

		// Only the edited level is left expanded in the saved data.
		for (int i = 0; i < levels.Count; i++)
		{
			levels[i].foldout = i == currentLevel;
		}

		string output =
    JsonConvert.SerializeObject(levels, Formatting.Indented);
		File.WriteAllBytes("Assets/MoveTheBox/Levels/ScriptObj/serializableObj.txt", Encoding.UTF8.GetBytes(output));
		// Advances the step so the next call records the following turn.
		indexState++;
		PlayerPrefsX.SetInt("indexState", indexState);
	}


	public void UpdateMap()
	{
		int currentLevel = PlayerPrefsX.GetInt("selectedLevel", 0);
		int indexState = PlayerPrefsX.GetInt("indexState", 0);
		Level currentLevelField = levels[currentLevel];
		List<BlockController> blockControllers = Singleton<GameField>.Instance.observerObjects;
		currentLevelField.states[indexState].levelDef = new string[0];
		Array.Resize(ref currentLevelField.states[indexState].levelDef, currentLevelField.SizeX * currentLevelField.SizeY);
		// Every cell starts as a space, the empty symbol, across SizeX*SizeY cells: 70 for a 7 by
		// 10 grid.
		for (int i = 0; i < currentLevelField.states[indexState].levelDef.Length; i++)
		{
			currentLevelField.states[indexState].levelDef[i] = " ";
		}
		for (int i = 0; i < blockControllers.Count; i++)
		{
			if (blockControllers[i].onBoard == false)
			{
				continue;
			}
			Point currentPoint = Singleton<GameField>.Instance.GetPoint(blockControllers[i].transform.position);
			// Cells are stored column by column: x=2, y=3 with SizeY 10 gives index 23.
			int currentIndex = currentPoint.x * currentLevelField.SizeY + currentPoint.y;
			currentLevelField.states[indexState].levelDef[currentIndex] = Symbols.symbols[(int)blockControllers[i].typeBlock].ToString();
		}
	}

	public int SymbolToState(char symbol)
	{
		int i = 0;
		foreach (var c in Symbols.symbols)
		{
			if (c == symbol)
				return i;
			i++;
		}
		// Unknown characters map to 0, the empty state.
		return 0;
	}
}

/// <summary>
/// One recorded turn: the grid cells and the JSON hint for the move made from that grid.
/// </summary>
[Serializable]
public class StateField
{
	public bool foldoutState;
	public string[] levelDef;
	public string hintLevel;
}

[Serializable]
public class Level : ScriptableObject
{
	[SerializeField]
	private int sizeX;
	[SerializeField]
	private int sizeY;
	public int countTurns;
	public bool foldout;

	public int SizeX
	{
		get
		{
			return sizeX;
		}

		set
		{
			sizeX = Mathf.Clamp(sizeX, 7, 7);
		}
	}
	public int SizeY
	{
		get
		{
			return sizeY;
		}

		set
		{
			sizeY = Mathf.Clamp(sizeY, 10, 10);
		}
	}



	public List<StateField> states;


	public override string ToString()
	{
		// Returns the size, followed by the cells of every state joined together.
		string cells = string.Empty;
		foreach (var state in states)
		{
			cells += string.Concat(state.levelDef);
		}
		return sizeX + " " + sizeY + " " + cells;
	}
}

/// <summary>
/// Grid coordinate. It is a class, so assigning it shares one object rather than copying it.
/// </summary>
public class Point
{
	public int x;
	public int y;
	public Point(int _x, int _y)
	{
		x = _x;
		y = _y;
	}

	public override string ToString()
	{
		return "{x: " + x + ", y: " + y + "}";
	}
}
