// Stand-in for Unity 4's audio state holders (AudioSource, AudioClip): keep their fields, play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;
        // The one-shots played (clip, volume scale, start), each kept until its clip has played through.
        internal readonly List<(AudioClip clip, float volume, float startedAt)> oneShots = new List<(AudioClip, float, float)>();

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public int priority { get; set; } = 128;
        // Playing from Play until Stop, or until the clip's length has passed for a clip that doesn't loop.
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && Over(clip, startedAt)) playing = false;
                return playing;
            }
        }
        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            oneShots.RemoveAll(s => s.clip == clip || Over(s.clip, s.startedAt));
            oneShots.Add((clip, volumeScale, Time.time));
        }
        // A clip of no known length (0) plays on.
        internal static bool Over(AudioClip clip, float startedAt) { return clip != null && clip.length > 0f && Time.time - startedAt >= clip.length; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
