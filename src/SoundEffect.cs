/*
 * Plays sound effects chosen by enum value or by name, resolving each to an AudioClip on first
 * use, caching the result, and passing the clip to AudioManager. A clip is looked for first at a
 * resource path stored under its name in the prebuild/soundeffects sub-database, then under
 * soundeffects/ in Resources, then at the bare name. Start registers the instance as the static
 * singleton and builds the caches, so Instance is null and Play cannot run until Start has
 * executed.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundEffect : MonoBehaviour
{
    /// <summary>
    /// Effects are located by their ToString name: ButtonHover is checked as database key
    /// "buttonhover", since keys are lowercased, then as resource soundeffects/ButtonHover.
    /// </summary>
    public enum Effect
    {
        None,
        ButtonHover,
        ButtonPressed,

        MenuClose,
        MenuOpen,
        
        DialogOpen,
        DialogClose,
        
        StoreOpen,
        StoreClose,

        Slide,
        SlideOpen,
        SlideClosed,

        Scroll,
        ScrollLeft,
        ScrollRight,
        
        WinGame,
        LoseGame,
        GameOver,
        
        ErrorOpen,
        ErrorClose,
    }

    /// <summary>
    /// Boxed enums compare by type and value, so equal numbers from different enum types stay
    /// separate entries.
    /// </summary>
    Dictionary<System.Enum, AudioClip> clipEnumList;
    Dictionary<string, AudioClip> clipNameList;
    private Database sfxDB;

    static SoundEffect s_fx;
    public static SoundEffect Instance { get { return s_fx; } }
    
    public AudioClip[] effectClips;

    AudioClip GetAudioClip(System.Enum eClip)
    {
        AudioClip clip = null;
        if (clipEnumList.ContainsKey(eClip))
        {
            clipEnumList.TryGetValue(eClip, out clip);
        }
        else
        {
            //First see if there is a "db" file that will tell us where the resource is
            if (clip == null && sfxDB != null && sfxDB.HasString(eClip.ToString()))
            {
                clip = Resources.Load(sfxDB.GetStringValue(eClip.ToString()), typeof(AudioClip)) as AudioClip;
            }

            //If we didn't find it, see if we can load it from the appropriate place
            if (clip == null)
            {
                clip = Resources.Load(@"soundeffects/" + eClip.ToString(), typeof(AudioClip)) as AudioClip;
            }

            //If we didn't find it, look it up without the path
            if (clip == null) 
            {
                clip = Resources.Load(eClip.ToString(), typeof(AudioClip)) as AudioClip;
            }
            // A clip that was not found is cached as null, so later calls skip the Resources
            // lookups and Play returns without sound.
            clipEnumList.Add(eClip, clip);
        }
        return clip;
    }

    AudioClip GetAudioClip(string name)
    {
        AudioClip clip = null;
        // Lowercased so the cache and the database lookup ignore case; the Resources paths then
        // use the lowercased form too.
        name = name.ToLower();
        if (clipNameList.ContainsKey(name))
        {
            clipNameList.TryGetValue(name, out clip);
        }
        else
        {
            //See if the db has the explicit path we should use
            if (clip == null && sfxDB != null && sfxDB.HasString(name))
            {
                clip = Resources.Load(sfxDB.GetStringValue(name), typeof(AudioClip)) as AudioClip;
            }

            //If we didn't find it, look it up in the soundeffects folder
            if (clip == null)
            {
                clip = Resources.Load(@"soundeffects/" + name, typeof(AudioClip)) as AudioClip;
            }

            //If we didn't find it, look it up without the path
            if (clip == null)
            {
                clip = Resources.Load(name, typeof(AudioClip)) as AudioClip;
            }
            clipNameList.Add(name, clip);
        }
        return clip;
    }

    public void Play(System.Enum eClip, float volume = 1f, AudioManager.AudioPriority priority = AudioManager.AudioPriority.Normal)
    {
        AudioClip clip = GetAudioClip(eClip);
        // A missing clip is skipped without logging.
        if (clip == null)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect(clip, volume, priority);
    }

    public void Play(System.Enum eClip, Vector3 position, float volume = 1f, AudioManager.AudioPriority priority = AudioManager.AudioPriority.Normal)
    {
        AudioClip clip = GetAudioClip(eClip);
        if (clip == null)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect(clip, position, volume, priority);
    }

    public void Play(string effect, float volume = 1f, AudioManager.AudioPriority priority = AudioManager.AudioPriority.Normal)
    {
        AudioClip clip = GetAudioClip(effect);
        if (clip == null)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect(clip, volume, priority);
    }

    public void Play(string effect, Vector3 position, float volume = 1f, AudioManager.AudioPriority priority = AudioManager.AudioPriority.Normal)
    {
        AudioClip clip = GetAudioClip(effect);
        if (clip == null)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect(clip, position, volume, priority);
    }
    // Use this for initialization
    void Start()
    {
        s_fx = this;

        // Without createOnFail this returns null when the sub-database is absent, which is why
        // both lookups check sfxDB for null.
        sfxDB = BuildConfiguration.DB.GetSubDB(@"prebuild/soundeffects");
        clipEnumList = new Dictionary<System.Enum, AudioClip>();
        clipNameList = new Dictionary<string, AudioClip>();
    }
    
}
