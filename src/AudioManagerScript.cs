/*
 * Central sound player that other scripts call by reference. Game events play one-shot clips
 * through the effects source, button clicks go through a separate UI source, and the master
 * methods mute or restore all output.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManagerScript : MonoBehaviour
{
    [SerializeField] private AudioMixer audioMixer;

    [SerializeField] private AudioMixerSnapshot masterVolMax;
    [SerializeField] private AudioMixerSnapshot masterVolMin;

    [SerializeField] private AudioSource audioSoundEffectSource;
    [SerializeField] private AudioSource audioSoundUiSource;

    [SerializeField] private AudioClip coinSound;
    [SerializeField] private AudioClip explosionSound;
    [SerializeField] private AudioClip collisionSound;
    [SerializeField] private AudioClip clickSound;

    /// <summary>
    /// AudioListener.volume is global, so this silences every audio source in the scene, not just
    /// the two held here.
    /// </summary>
    public void MasterSoundOff()
    {
        AudioListener.volume = 0f;
    }

    public void MasterSoundOn()
    {
        AudioListener.volume = 1f;
    }

    public void ClickSound()
    {
        audioSoundUiSource.PlayOneShot(clickSound, 1f);
    }

    public void CoinSound()
    {
        audioSoundEffectSource.PlayOneShot(coinSound, 1f);
    }

    public void ExplosionSound()
    {
        audioSoundEffectSource.PlayOneShot (explosionSound, 1f);
    }

    public void CollisionSound()
    {
        audioSoundEffectSource.PlayOneShot(collisionSound, 1f);
    }
}
