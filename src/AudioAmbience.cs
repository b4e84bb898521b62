using UnityEngine;

/// <summary>
/// Ambient loops by slot: each slot's source loops while the component is enabled and the slot's
/// ambienceEnabled flag is set. LevelSelectUI switches a whole island's ambience through enabled.
/// </summary>
public class AudioAmbience : MonoBehaviour
{
    public delegate void AudioSetup();

    /// <summary>
    /// Raised when the ambience is set up after being enabled, before the slots start, so
    /// listeners can switch slots on or off first (SunkenShipAudio).
    /// </summary>
    public event AudioSetup audioSetupEvent;

    /// <summary>
    /// One looping source per slot.
    /// </summary>
    public AudioSource[] ambientSources;

    /// <summary>
    /// Per-slot switch, same length as ambientSources; slots default to on.
    /// </summary>
    public bool[] ambienceEnabled;

    /// <summary>
    /// Loudness of the ambience before the user's environment volume (PlayerPrefs "ambientvolume",
    /// 0..1, default 1, the key of the option's text ID) is applied.
    /// </summary>
    public float volume = 1.0f;

    /// <summary>
    /// The ambience enabled most recently.
    /// </summary>
    static AudioAmbience s_ambience;

    private bool isSetUp;

    public static AudioAmbience Instance
    {
        get { return s_ambience; }
    }

    void Awake()
    {
        if (ambientSources == null)
        {
            ambientSources = new AudioSource[0];
        }
        if (ambienceEnabled == null || ambienceEnabled.Length != ambientSources.Length)
        {
            ambienceEnabled = new bool[ambientSources.Length];
            for (int i = 0; i < ambienceEnabled.Length; i++)
            {
                ambienceEnabled[i] = true;
            }
        }
    }

    void OnEnable()
    {
        s_ambience = this;
        // The setup waits for the first Update, so listeners that hook the event in their Start
        // still take part.
        isSetUp = false;
    }

    void OnDisable()
    {
        if (s_ambience == this)
        {
            s_ambience = null;
        }
        foreach (AudioSource source in ambientSources)
        {
            if (source != null)
            {
                source.Stop();
            }
        }
    }

    void Update()
    {
        if (!isSetUp)
        {
            isSetUp = true;
            if (audioSetupEvent != null)
            {
                audioSetupEvent();
            }
        }

        for (int i = 0; i < ambientSources.Length; i++)
        {
            AudioSource source = ambientSources[i];
            if (source == null)
            {
                continue;
            }
            source.volume = volume * PlayerPrefs.GetFloat("ambientvolume", 1f);
            if (ambienceEnabled[i] && !source.isPlaying)
            {
                source.loop = true;
                source.Play();
            }
            else if (!ambienceEnabled[i] && source.isPlaying)
            {
                source.Stop();
            }
        }
    }
}
