using System;
using System.IO;
using UnityEngine;
using Xunit;

// Sound: the level music follows the eggs and crabs at the user's music volume; effects are found by name or enum.
public class SoundTests
{
    [Fact]
    public void LevelMusicFadesToTheLayerForTheEggsAtTheMusicVolume()
    {
        Program.Boot(Path.Combine(Path.GetTempPath(), "j15snd-" + Guid.NewGuid().ToString("N")));
        PlayerPrefs.SetFloat("musicvolume", 0.4f);
        Engine.RunFrames(5);
        Application.LoadLevel("Island1Level1");
        Engine.RunFrames(5);
        GameObject music = new GameObject("Music");
        AudioLevelIntensity layers = music.AddComponent<AudioLevelIntensity>();
        layers.noIntensity = new AudioClip { name = "calm" };
        layers.lowIntensity = new AudioClip { name = "low" };
        layers.mediumIntensity = new AudioClip { name = "medium" };
        layers.highIntensity = new AudioClip { name = "high" };
        layers.currentClip = music.AddComponent<AudioSource>();
        layers.transitionClip = music.AddComponent<AudioSource>();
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
        UiRig.Start();
        Engine.RegisterResource("soundeffects/ButtonPressed", new AudioClip { name = "ButtonPressed" });
        SoundEffect fx = UiRig.Make("SoundEffect", null, typeof(SoundEffect)).GetComponent<SoundEffect>();
        Engine.RunFrames(1);

        // No clip for the hover effect: nothing plays, and the mixer isn't made.
        fx.Play(SoundEffect.Effect.ButtonHover);
        fx.Play("NoSuchEffect");
        Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(AudioManager)));

        fx.Play("buttonpressed");
        AudioSource[] sources = AudioManager.Instance.GetComponents<AudioSource>();
        Assert.Equal(new[] { 128, 0 }, Array.ConvertAll(sources, s => s.priority));
    }
}
