using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Sound: the level scene's music follows the eggs and crabs at the user's music volume; its effects are found by name or
// enum and played through the scene's mixer.
public class SoundTests
{
    static void LoadLevel1()
    {
        Program.Boot(Path.Combine(Path.GetTempPath(), "sound-" + Guid.NewGuid().ToString("N")));
        Engine.RunFrames(5);
        Application.LoadLevel("Island1Level1");
        Engine.RunFrames(5);
    }

    [Fact]
    public void LevelMusicFadesToTheLayerForTheEggsAtTheMusicVolume()
    {
        LoadLevel1();
        PlayerPrefs.SetFloat("musicvolume", 0.4f);
        AudioLevelIntensity layers = (AudioLevelIntensity)UnityEngine.Object.FindObjectOfType(typeof(AudioLevelIntensity));
        AudioSource first = layers.currentClip, second = layers.transitionClip;

        Engine.RunFrames(90);
        Assert.Same(layers.noIntensity, layers.currentClip.clip);
        Assert.True(layers.currentClip.isPlaying);
        Assert.Equal(0.5f * 0.4f, layers.currentClip.volume, 3);

        // A crab took an egg: the medium layer fades in and the calm one out.
        LevelState.Instance.RemainingEggs--;
        Engine.RunFrames(150);
        Assert.Same(layers.mediumIntensity, layers.currentClip.clip);
        Assert.Equal(0.2f, layers.currentClip.volume, 3);
        Assert.False(layers.transitionClip.isPlaying);
        Assert.Null(layers.transitionClip.clip);
        Assert.Equal(0f, layers.transitionClip.volume, 3);
        Assert.Same(first, layers.currentClip);
        Assert.Same(second, layers.transitionClip);
    }

    [Fact]
    public void EffectsAreFoundThroughTheBuildConfigurationOrNotAtAll()
    {
        LoadLevel1();
        Engine.RegisterResource("soundeffects/ButtonPressed", new AudioClip { name = "ButtonPressed" });
        AudioManager mixer = (AudioManager)UnityEngine.Object.FindObjectOfType(typeof(AudioManager));

        // No clip for an effect the build configuration doesn't name: nothing plays (once the level's opening sounds are over).
        Engine.RunFrames(40);
        SoundEffect.Instance.Play(SoundEffect.Effect.None);
        SoundEffect.Instance.Play("NoSuchEffect");
        Assert.Empty(mixer.GetComponents<AudioSource>().SelectMany(Engine.SoundsPlaying));

        // The scene's mixer is the one found, with a source per priority.
        SoundEffect.Instance.Play("buttonpressed");
        Assert.Same(mixer, AudioManager.Instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(AudioManager)));
        Assert.Contains(mixer.GetComponents<AudioSource>().SelectMany(Engine.SoundsPlaying), s => s.clip.name == "ButtonPressed");
        Assert.Equal(new[] { 128, 0 }, Array.ConvertAll(mixer.GetComponents<AudioSource>(), s => s.priority));
    }
}
