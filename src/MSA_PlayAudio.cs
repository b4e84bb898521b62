/*
 * An animation state that plays a one-shot sound effect, chosen by enum or by name with the given
 * volume and priority, through the SoundEffect singleton when it begins.
 */
using UnityEngine;
using AnimationState = MultiStateAnimation.AnimationState;

public class MSA_PlayAudio : AnimationState
{
    System.Enum effect;
    string effectName;
    float volume;
    AudioManager.AudioPriority priority;

    public MSA_PlayAudio(System.Enum fx, float vol, AudioManager.AudioPriority pri)
    {
        effect = fx;
        volume = vol;
        priority = pri;
    }

    public MSA_PlayAudio(string fx, float vol, AudioManager.AudioPriority pri)
    {
        effectName = fx;
        volume = vol;
        priority = pri;
    }
    public override void BeginAnimation()
    {
        // A non-empty name takes precedence; the enum constructor leaves effectName null, so that
        // case plays by enum.
        if (string.IsNullOrEmpty(effectName))
        {
            SoundEffect.Instance.Play(effect, volume, priority);
        }
        else
        {
            SoundEffect.Instance.Play(effectName, volume, priority);
        }
        base.BeginAnimation(); // Should be last
    }
}
