using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One page of the level select; its level items go into levelContainer.
/// </summary>
public class PageItemPrefab : MonoBehaviour
{
	public GameObject levelContainer;
	public Text pageText;

	public void UpdateText(int indexPage)
	{
		pageText.text = "Page " + (indexPage + 1);
	}
}
