// Stand-in for Unity 4's audio state holders (AudioSource, AudioClip): keep their fields, play nothing.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public int priority { get; set; } = 128;
        // Playing from Play until Stop, or until the clip's length has passed for a clip that doesn't loop.
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && clip != null && clip.length > 0f && Time.time - startedAt >= clip.length) playing = false;
                return playing;
            }
        }
        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
