// Stand-in for Unity's audio: AudioClip, AudioSource and AudioListener. Nothing is heard; a source
// records each clip it plays while not muted, and counts as playing for the clip's length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool mute;
        public AudioClip clip;

        /// <summary>The clips played while not muted, in order.</summary>
        [NonSerialized] public List<AudioClip> played = new List<AudioClip>();
        [NonSerialized] float playingUntil = -1f;

        public bool isPlaying => Time.time < playingUntil;

        public void Play() => Record(clip);

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Record(clip);

        void Record(AudioClip c)
        {
            if (c == null) return;
            playingUntil = Math.Max(playingUntil, Time.time + c.length);
            if (!mute) played.Add(c);
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }
}
