/*
 * Makes a button toggle music on and off, tints an image to match, and saves the choice.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Button))]
public class MusicColorUpdater : MonoBehaviour
{
	public Image changeColorSprite;
	public Color musicOnColor;
	public Color musicOffColor;
	private Button button;

	void Start()
	{
		button = GetComponent<Button>();
		if(button == null)
		{
			return;
		}

		bool musicOn = PlayerPrefsX.GetBool("musicOn", true);

		ChangeColor(musicOn);


		button.onClick.RemoveAllListeners();
		// The captured local musicOn keeps the toggled value between clicks. ChangeColor saves it
		// and makes MusicManager reapply the volume.
		button.onClick.AddListener(() =>
		{
			musicOn = !musicOn;
			ChangeColor(musicOn);
		});
	}

	private void ChangeColor(bool isMusicOn)
	{
		PlayerPrefsX.SetBool("musicOn", isMusicOn);
		changeColorSprite.color = isMusicOn ? musicOnColor : musicOffColor;
		SingletonPrefab<MusicManager>.Instance.UpdateMusicStatus();
	}
}
