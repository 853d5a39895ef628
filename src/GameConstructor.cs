using System.Collections.Generic;
using UnityEngine;

namespace CyneVik.GameConstructor
{
	/// <summary>
	/// Scene settings: the test and god modes and the main music tracks.
	/// </summary>
	public class GameConstructor : SingletonPrefab<GameConstructor>
	{
		public bool testMode;
		public bool godmode;
		public List<AudioClip> musicMain;
	}
}
