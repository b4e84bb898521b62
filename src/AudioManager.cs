using UnityEngine;

/// <summary>
/// Plays sound effects at the user's effect volume and gives the music scripts the user's music
/// volume. Both volumes are kept in PlayerPrefs ("musicvolume", "effectvolume", 0..1, default 1),
/// under the same keys as the options' text IDs.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public enum AudioPriority
    {
        Normal,
        High
    }

    /// <summary>
    /// Cached singleton; filled lazily by Instance, which falls back to a scene search and then to
    /// creating a new object, as UserPreferences does.
    /// </summary>
    static AudioManager s_audio;

    /// <summary>
    /// One source per priority: high-priority effects get Unity's top priority (0) so they are the
    /// last to be dropped when voices run out, normal ones the default (128).
    /// </summary>
    private AudioSource normalSource;
    private AudioSource highSource;

    public static AudioManager Instance
    {
        get
        {
            if (s_audio != null)
            {
                return s_audio;
            }

            s_audio = (AudioManager)FindObjectOfType(typeof(AudioManager));
            if (s_audio != null)
            {
                return s_audio;
            }

            GameObject gameObject = new GameObject("AudioManager");
            s_audio = gameObject.AddComponent<AudioManager>();
            return s_audio;
        }
    }

    public float MusicVolume
    {
        get { return PlayerPrefs.GetFloat("musicvolume", 1f); }
    }

    public float fxVolume
    {
        get { return PlayerPrefs.GetFloat("effectvolume", 1f); }
    }

    /// <summary>
    /// Plays the clip once, not positioned, at volume times the effect volume.
    /// </summary>
    public void PlaySoundEffect(AudioClip clip, float volume, AudioPriority priority)
    {
        GetSource(priority).PlayOneShot(clip, volume * fxVolume);
    }

    /// <summary>
    /// Plays the clip once at a point in the world, at volume times the effect volume. Unity's
    /// one-shot at a point has its default priority; every positioned call passes Normal.
    /// </summary>
    public void PlaySoundEffect(AudioClip clip, Vector3 position, float volume, AudioPriority priority)
    {
        AudioSource.PlayClipAtPoint(clip, position, volume * fxVolume);
    }

    AudioSource GetSource(AudioPriority priority)
    {
        if (normalSource == null)
        {
            normalSource = gameObject.AddComponent<AudioSource>();
            normalSource.priority = 128;
            highSource = gameObject.AddComponent<AudioSource>();
            highSource.priority = 0;
        }
        return priority == AudioPriority.High ? highSource : normalSource;
    }
}
