using UnityEngine;

/// <summary>
/// Plays the interface sounds on this object's AudioSource.
/// </summary>
public class SoundManager : SingletonPrefab<SoundManager>
{
	public AudioClip clickSound;
	public AudioClip explodeSound;
	public AudioClip hintSound;

	public void PlayClickSound()
	{
		GetComponent<AudioSource>().PlayOneShot(clickSound);
	}

	public void PlayExplodeSound()
	{
		GetComponent<AudioSource>().PlayOneShot(explodeSound);
	}

	public void PlayHintSound()
	{
		GetComponent<AudioSource>().PlayOneShot(hintSound);
	}

	/// <summary>
	/// Adds a child object with a source that starts playing the clip at once.
	/// </summary>
	public static AudioSource NewAudioSource(GameObject parent, string name, float minDistance, float maxDistance, float volume, AudioClip clip, bool loop)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		AudioSource source = go.AddComponent<AudioSource>();
		source.minDistance = minDistance;
		source.maxDistance = maxDistance;
		source.volume = volume;
		source.clip = clip;
		source.loop = loop;
		source.Play();
		return source;
	}
}
