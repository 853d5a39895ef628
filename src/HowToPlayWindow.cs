using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A how-to-play window and the level on which it shows.
/// </summary>
[Serializable]
public class HowToPlayWindow
{
	public GameObject window;
	public Button closeWindowButton;
	public int levelNumber;
}
