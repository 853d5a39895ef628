using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level on the select panel: its number, a lock or a completion mark, and a button that starts
/// it unless it is locked.
/// </summary>
[RequireComponent(typeof(Button))]
public class LevelItemPrefab : MonoBehaviour
{
	public Text levelNumberText;
	public GameObject lockImage;
	public GameObject completeImage;

	public void UpdateLevelInfo(int index, StatusLevel status)
	{
		levelNumberText.text = (index + 1).ToString();
		lockImage.SetActive(status == StatusLevel.Locked);
		completeImage.SetActive(status == StatusLevel.Complete);

		Button button = GetComponent<Button>();
		button.onClick.RemoveAllListeners();
		if (status == StatusLevel.Locked)
			return;
		button.onClick.AddListener(() =>
		{
			SingletonPrefab<SoundManager>.Instance.PlayClickSound();
			PlayerPrefsX.SetInt("selectedLevel", index);
			Singleton<GameplayManager>.Instance.StartLevel();
		});
	}
}
