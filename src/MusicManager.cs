/*
 * Plays background music from one AudioSource, created on Awake with a track taken from
 * GameConstructor.musicMain. Volume is all or nothing and comes from the musicOn preference;
 * UpdateMusicStatus reapplies it whenever the setting changes. FadeIn and FadeOut ramp the volume
 * over one second, and each runs only when the volume sits at the opposite end from the current
 * setting.
 */
using System.Collections;
using UnityEngine;
using CyneVik;
using CyneVik.GameConstructor;


public class MusicManager : SingletonPrefab<MusicManager>
{

    private AudioSource m_audioSourceMain;

    private AudioSource currentAudoSourceMusic;

    private enum Fade : int
    {
        In,
        Out
    }

    protected override void Awake()
    {
        base.Awake();
        m_audioSourceMain = SoundManager.NewAudioSource(gameObject, "Music", 500f, 500f, 1f, SingletonPrefab<GameConstructor>.Instance.musicMain.GetRandomElement(), true);
        m_audioSourceMain.enabled = true;

        SeMainMusic();
    }

    public void UpdateMusicStatus()
    {
        // Music ignores the AudioListener volume, so only this preference controls how loud it is.
        currentAudoSourceMusic.ignoreListenerVolume = true;
        currentAudoSourceMusic.volume = GetVolumeMusic();
    }

    private float GetVolumeMusic()
    {
        return PlayerPrefsX.GetBool("musicOn", true) ? 1f : 0;
    }

    public void SeMainMusic()
    {
        currentAudoSourceMusic = m_audioSourceMain;
        currentAudoSourceMusic.enabled = true;
        UpdateMusicStatus();
    }

    public void FadeIn()
    {
        if (currentAudoSourceMusic.volume <= 0 && PlayerPrefsX.GetBool("musicOn", true))
        {
            StartCoroutine(FadeAudio(1f, Fade.In));
        }
    }

    public void FadeOut()
    {
        if (currentAudoSourceMusic.volume >= 1 && !PlayerPrefsX.GetBool("musicOn", true))
        {
            StartCoroutine(FadeAudio(1f, Fade.Out));
        }
    }

    private IEnumerator FadeAudio(float time, Fade fadeType)
    {
        float start = fadeType == Fade.In ? 0f : currentAudoSourceMusic.volume;
        float end = fadeType == Fade.In ? GetVolumeMusic() : 0f;
        float i = 0f;
        float step = 1f / time;
        // i rises by deltaTime/time on each pass, and Mathf.Lerp clamps it, so the volume lands
        // exactly on end in the last pass before the loop stops.
        while (i <= 1)
        {
            i += step * Time.deltaTime;
            currentAudoSourceMusic.volume = Mathf.Lerp(start, end, i);
            yield return new WaitForSeconds(step * Time.deltaTime);
        }
    }

}
