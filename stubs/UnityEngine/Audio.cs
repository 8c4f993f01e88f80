// Stand-in for Unity's audio (AudioSource, AudioClip): silent playback state timed by the simulated clock.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    // Audio runs on unscaled time (Time.realtimeSinceStartup), as in Unity where timeScale does not slow sound.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, minDistance = 1f;
        public bool loop, mute, playOnAwake = true;
        enum State { Stopped, Playing, Paused }
        State state; bool touched; float pos, anchor, oneShotUntil; int startFrame = -1;

        // A started sound counts as playing at least until the next frame, as the audio thread picks it up then.
        // Play On Awake: a source nobody has driven yet starts when first looked at while active.
        void Sync()
        {
            float now = Time.realtimeSinceStartup;
            if (!touched && isActiveAndEnabled) { touched = true; if (playOnAwake && clip != null) { state = State.Playing; pos = 0f; anchor = now; startFrame = Time.frameCount; } }
            if (state != State.Playing) return;
            pos += (now - anchor) * Math.Abs(pitch); anchor = now;
            float len = clip != null ? clip.length : 0f;
            if (pos >= len && Time.frameCount != startFrame) { if (loop && len > 0f) pos %= len; else { state = State.Stopped; pos = 0f; } }
        }
        public bool isPlaying { get { Sync(); return isActiveAndEnabled && (state == State.Playing || Time.realtimeSinceStartup < oneShotUntil); } }
        public void Play() { Sync(); touched = true; state = State.Playing; pos = 0f; anchor = Time.realtimeSinceStartup; startFrame = Time.frameCount; }
        public void Stop() { Sync(); touched = true; state = State.Stopped; pos = 0f; oneShotUntil = 0f; }
        public void Pause() { Sync(); touched = true; if (state == State.Playing) state = State.Paused; }
        public void UnPause() { Sync(); touched = true; if (state == State.Paused) { state = State.Playing; anchor = Time.realtimeSinceStartup; } }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            Sync(); touched = true;
            if (c != null && isActiveAndEnabled) oneShotUntil = Math.Max(oneShotUntil, Time.realtimeSinceStartup + c.length / Math.Max(Math.Abs(pitch), 1E-3f));
        }
    }
}
