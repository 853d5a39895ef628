/*
 * Plays the move sound on request and the falling sound when the block collides.
 */
using UnityEngine;

public class BlockSoundController : MonoBehaviour
{
    public AudioClip moveSound;
    public AudioClip fallingSound;

    AudioSource audioSource;
    float oldTime;
    bool isPlaySoundFalling;
    float delaySoundFallingPlay = 1f;
    // Use this for initialization
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        oldTime = Time.time;
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        // Collision sounds are skipped during the first delaySoundFallingPlay seconds after Start
        // and while the source is already playing.
        if (Time.time - oldTime > delaySoundFallingPlay && !audioSource.isPlaying)
        {
            audioSource.PlayOneShot(fallingSound);
        }
    }

    public void OnStartMove()
    {
        audioSource.PlayOneShot(moveSound);
    }

}
