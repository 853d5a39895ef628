using System.Linq;
using UnityEngine;

/// <summary>
/// Typed values over PlayerPrefs: a bool is stored as 1 or 0, a bool array as a string of 1s and 0s.
/// </summary>
public static class PlayerPrefsX
{
	public static int GetInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static bool GetBool(string key, bool defaultValue = false)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	/// <summary>
	/// Always gives length values; those not saved take defaultValue.
	/// </summary>
	public static bool[] GetBoolArray(string key, bool defaultValue, int length)
	{
		string saved = PlayerPrefs.GetString(key, "");
		return Enumerable.Range(0, length).Select(i => i < saved.Length ? saved[i] == '1' : defaultValue).ToArray();
	}

	public static void SetBoolArray(string key, bool[] values)
	{
		PlayerPrefs.SetString(key, string.Concat(values.Select(v => v ? '1' : '0')));
	}
}
