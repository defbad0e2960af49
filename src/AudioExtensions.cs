using UnityEngine;

public static class AudioExtensions
{
    /// <summary>
    /// A volume of -1 means use the source's own volume: a one-shot scales it by 1.
    /// </summary>
    public static void PlaySound(this AudioSource source, AudioClip clip = null, float volume = -1)
    {
        if (volume == -1) volume = 1;
        // Muted sound skips playback completely instead of playing silently.
        if (!AudioManager.Instance.SoundEnabled) return;
        if (clip == null) source.Play();
        else source.PlayOneShot(clip, volume);
    }
}
