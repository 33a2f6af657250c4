// Stand-in for UnityEngine audio (the engine is not here): AudioClip, AudioSource, AudioListener. No sound is made:
// a source "plays" in game time (Time.time) for its clip's length divided by |pitch|, or forever when looping.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int m_Samples, m_Channels, m_Frequency;
        public int channels => m_Channels;
        public int frequency => m_Frequency;
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (frequency <= 0 || channels <= 0 || lengthSamples < 0) throw new ArgumentException("AudioClip.Create: bad clip format");
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
        }
    }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1f;
        static AudioListener() { EngineLoop.Resetting += () => { pause = false; volume = 1f; }; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend, panStereo, minDistance = 1f, maxDistance = 500f;
        public bool loop, playOnAwake = true;

        bool playing, paused;
        float startTime, pausedAt, oneShotEnd = float.NegativeInfinity;

        // Game seconds one pass of the clip takes at this pitch (a pitch of 0 never gets through it).
        float Duration(AudioClip c) => pitch == 0f ? float.PositiveInfinity : c.length / Math.Abs(pitch);
        float Now => paused ? pausedAt : Time.time;

        public bool isPlaying
        {
            get
            {
                if (paused) return false;
                if (Time.time < oneShotEnd) return true;
                if (!playing || clip == null || Time.time < startTime) return false;
                return loop || Time.time < startTime + Duration(clip);
            }
        }

        // Playback position in the clip, in seconds.
        public float time
        {
            get
            {
                if (!playing || clip == null || clip.length <= 0f || Now < startTime) return 0f;
                float t = (Now - startTime) * Math.Abs(pitch);
                return loop ? t % clip.length : Math.Min(t, clip.length);
            }
            set
            {
                if (!playing) return;
                startTime = Now - (pitch == 0f ? 0f : value / Math.Abs(pitch));
            }
        }

        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay)
        {
            paused = false;
            playing = clip != null;
            startTime = Time.time + Math.Max(0f, delay);
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            oneShotEnd = Math.Max(oneShotEnd, Time.time + Duration(clip));
        }
        public void Stop() { playing = paused = false; oneShotEnd = float.NegativeInfinity; }
        public void Pause()
        {
            if (!paused && playing) { pausedAt = Time.time; paused = true; }
        }

        // Like the engine: a temporary object at the position plays the clip and is destroyed when it is done.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource s = go.AddComponent<AudioSource>();
            s.clip = clip;
            s.spatialBlend = 1f;
            s.volume = volume;
            s.Play();
            Object.Destroy(go, clip.length);
        }
    }
}
