/*
 * Keeps the player's hint count and the current hint step in PlayerPrefsX, and shows one of two
 * markers for the next move in the selected level. The step index follows play: StartLevel resets
 * it, showing a hint advances it and undo steps it back, each clamped to the level's saved states.
 * ShowHint reads the stored hint points for that step and places the vertical or the horizontal
 * marker.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Newtonsoft.Json;


public class HintManager : Singleton<HintManager>
{
	public GameObject hintV;
	public GameObject hintH;

	public void HideAllHint()
	{
		hintH.SetActive(false);
		hintV.SetActive(false);
	}

	public void OnLevelStart()
	{
		PlayerPrefsX.SetInt("indexState", 0);
		HideAllHint();
	}

	public void IncreaseState()
	{
		int indexState = PlayerPrefsX.GetInt("indexState");
		int currentLevel = PlayerPrefsX.GetInt("selectedLevel");
		// Clamped to the last state: with 3 states, step 2 stays at 2.
		indexState = Mathf.Clamp(indexState + 1, 0, Singleton<Levels>.Instance.levels[currentLevel].states.Count - 1);
		PlayerPrefsX.SetInt("indexState", indexState);
	}

	public void DecreaseState()
	{
		int indexState = PlayerPrefsX.GetInt("indexState");
		int currentLevel = PlayerPrefsX.GetInt("selectedLevel");
		indexState = Mathf.Clamp(indexState - 1, 0, Singleton<Levels>.Instance.levels[currentLevel].states.Count - 1);
		PlayerPrefsX.SetInt("indexState", indexState);
	}

	public void ClaimPlayerHint()
	{
		int currentHint = PlayerPrefsX.GetInt("playerHints");
		// The count never drops below 0.
		currentHint = Mathf.Max(currentHint - 1, 0);
		PlayerPrefsX.SetInt("playerHints", currentHint);
	}

	public void AddPlayerHint(int addHint)
	{
		int currentHint = PlayerPrefsX.GetInt("playerHints", 0);
		currentHint += addHint;
		PlayerPrefsX.SetInt("playerHints", currentHint);
	}

	public int GetCountPlayerHints()
	{
		return PlayerPrefsX.GetInt("playerHints", 0);
	}

	public void ShowHint()
	{
		HideAllHint();
		int indexHint = PlayerPrefsX.GetInt("indexState");
		int currentLevel = PlayerPrefsX.GetInt("selectedLevel");

		List<Point> hintPoints = JsonConvert
			.DeserializeObject<List<Point>>(Singleton<Levels>.Instance.levels[currentLevel].states[indexHint].hintLevel);
		// Needs at least two points. When x matches, the vertical marker goes at the larger y,
		// half a cell up; (2,3),(2,4) uses cell (2,4). When y matches, the horizontal marker goes
		// at the larger x, half a cell left. Otherwise no marker shows.
		if (hintPoints[0].x == hintPoints[1].x)
		{
			int max = Mathf.Max(hintPoints[0].y, hintPoints[1].y);
			hintV.transform.position = Singleton<GameField>.Instance.GetBlockPosition(new Point(hintPoints[0].x, max)) + Vector3.up * Singleton<GameField>.Instance.cellsSize.y / 2f;
			hintV.SetActive(true);
		}
		else if (hintPoints[0].y == hintPoints[1].y)
		{
			int max = Mathf.Max(hintPoints[0].x, hintPoints[1].x);
			hintH.transform.position = Singleton<GameField>.Instance.GetBlockPosition(new Point(max, hintPoints[0].y)) + Vector3.left * Singleton<GameField>.Instance.cellsSize.x / 2f;
			hintH.SetActive(true);
		}
	}
}
