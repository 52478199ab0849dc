// Stand-in for the game engine: sound sources and clips, with no sound device; only timing is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A sound asset; the art is missing, so every clip is a blank placeholder.
    /// </summary>
    public sealed class AudioClip : Object
    {
        internal AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    /// <summary>
    /// Plays a clip on an active object: isPlaying stays true until Stop, or until clip.length/pitch
    /// seconds pass when not looping, or while a one-shot sound lasts.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f, pitch = 1f;

        bool playing;
        double from;
        readonly List<double> shotsEnd = new List<double>();

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                shotsEnd.RemoveAll(end => Engine.time >= end);
                return playing && clip != null && (loop || Engine.time < from + Length(clip)) || shotsEnd.Count > 0;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = true;
            from = Engine.time;
        }

        public void Stop()
        {
            playing = false;
            shotsEnd.Clear();
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null && isActiveAndEnabled) shotsEnd.Add(Engine.time + Length(clip));
        }

        double Length(AudioClip c) { return c.length / Math.Max(Math.Abs(pitch), 0.01f); }
    }
}
