using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Utils
{
	public static void ClearTransform(Transform transform)
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
			Object.Destroy(transform.GetChild(i).gameObject);
	}

	/// <summary>
	/// Cuts the array into pages of size; the last page holds the rest.
	/// </summary>
	public static T[][] Split<T>(this T[] array, int size)
	{
		return array.Chunk(size).ToArray();
	}

	public static T GetRandomElement<T>(this IList<T> list)
	{
		return list[Random.Range(0, list.Count)];
	}
}
