/*
 * Holds the sound-effect and music AudioSources behind a static singleton and exposes their mute
 * states as enabled flags saved in PlayerPrefs. Awake sets the global listener volume to 0.3 and
 * restores both flags, which default to enabled. Because restoring goes through the setters, the
 * flags are written back on every launch.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [Header("References")]
    [SerializeField] public AudioSource source_sound;
    [SerializeField] private AudioSource source_music;
    [SerializeField] private AudioClip clip_button;

    /// <summary>
    /// Enabled means not muted. Setting it also stores 1 or 0 under the SoundEnabled key.
    /// </summary>
    public bool SoundEnabled
    {
        get
        {
            return !source_sound.mute;
        }
        set
        {
            source_sound.mute = !value;
            PlayerPrefs.SetInt("SoundEnabled", value ? 1 : 0);
        }
    }
    public bool MusicEnabled
    {
        get
        {
            return !source_music.mute;
        }
        set
        {
            source_music.mute = !value;
            PlayerPrefs.SetInt("MusicEnabled", value ? 1 : 0);
        }
    }

    public static AudioManager Instance { get; private set; }
    private void Awake()
    {
        Instance = this;

        AudioListener.volume = 0.3f;

        SoundEnabled = PlayerPrefs.GetInt("SoundEnabled", 1) == 1;
        MusicEnabled = PlayerPrefs.GetInt("MusicEnabled", 1) == 1;
    }

    public void ToggleSound()
    {
        SoundEnabled = !SoundEnabled;
    }

    public void ToggleMusic()
    {
        MusicEnabled = !MusicEnabled;
    }

    /// <summary>
    /// Muting source_sound also silences this one-shot, so button clicks are quiet while sound is
    /// disabled.
    /// </summary>
    public void OnButtonClicked()
    {
        source_sound.PlayOneShot(clip_button);
    }

}
