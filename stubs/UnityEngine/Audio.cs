// Stand-in for Unity 4's audio state holders (AudioSource, AudioClip): keep their fields and what is playing, output nothing.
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
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
        // A new object at the point plays the clip once and is destroyed when the clip has played through; no clip, no sound.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
