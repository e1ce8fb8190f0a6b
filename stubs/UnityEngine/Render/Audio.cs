// Stand-in for the Unity engine (UnityEngine): AudioSource, AudioClip and AudioListener. No sound is played;
// a source reports isPlaying from Play until its clip's length has passed (unscaled time), or until Stop.
using System;
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples, channels = 1, frequency = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend, panStereo, dopplerLevel = 1f, minDistance = 1f, maxDistance = 500f;
        public bool loop, mute, playOnAwake = true, ignoreListenerPause, ignoreListenerVolume, bypassEffects;
        public int priority = 128;
        bool playing, paused;
        float startTime, pausedAt;

        static float Now => Time.unscaledTime;
        float Played => (paused ? pausedAt : Now) - startTime;
        float Length => clip == null ? 0f : clip.length / Math.Max(Math.Abs(pitch), 1e-6f);
        public bool isPlaying => playing && !paused && (loop || Played < Length);
        public float time
        {
            get => !playing || clip == null ? 0f : loop && clip.length > 0f ? Played * Math.Abs(pitch) % clip.length : Math.Min(Played * Math.Abs(pitch), clip.length);
            set => startTime = (paused ? pausedAt : Now) - value / Math.Max(Math.Abs(pitch), 1e-6f);
        }
        public void Play()
        {
            if (clip == null) return;
            playing = true; paused = false; startTime = Now;
        }
        /// <summary>
        /// The delay is ignored here; in Unity it postpones the start by that many samples at 44.1
        /// kHz.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { Play(); startTime += delay; }
        public void Stop() { playing = paused = false; }
        public void Pause() { if (playing && !paused) { paused = true; pausedAt = Now; } }
        public void UnPause() { if (paused) { paused = false; startTime += Now - pausedAt; } }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        /// <summary>
        /// PlayClipAtPoint does nothing here, whereas Unity creates a temporary game object with an
        /// AudioSource that plays the clip and is then destroyed.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }
}
