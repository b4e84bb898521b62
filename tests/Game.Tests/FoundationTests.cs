/*
 * Checks the game's foundation classes: config lookups with defaults, game-time intervals,
 * distance along a point path, the shipped level database, and one-time achievement awards through
 * registered callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The game's own foundation and progress classes that the first commit's files call.
public class FoundationTests
{
    [Fact]
    public void ConfigTakesTheShippedValueOrTheCallersDefault()
    {
        // "profiles" is set in Resources/config.txt; "TrialLength" is not.
        Assert.True(Config.GetBool("Profiles", false).Value);
        // TrialLength is absent from the config, so the caller's default of 8 comes back.
        Assert.Equal(8, Config.GetInt("TrialLength", 8).Value);
        Assert.Equal(0.05f, (float)Config.GetFloat("InputSensitivity", 0.05f));
    }

    [Fact]
    public void IntervalFinishesAfterItsGameTime()
    {
        Engine.Reset();
        Timers.Interval interval = new Timers.Interval(1f);
        interval.StartTimer();
        Engine.RunFrames(15);
        Assert.False(interval.IsDone);
        // After 15 frames T must be near one half, so these bounds presume a frame step of about
        // 1/30 s.
        Assert.InRange(interval.T, 0.45f, 0.55f);
        Engine.RunFrames(16);
        Assert.True(interval.IsDone);
        // After 31 frames the interval has run past its second, and T stays clamped at 1.
        Assert.Equal(1f, interval.T);
    }

    [Fact]
    public void PathArrayGivesThePointAtADistance()
    {
        InterpVector3Array path = new InterpVector3Array(new[] { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 10, 0) });
        Assert.Equal(20f, path.Distance, 3);
        // The legs are 10 and 10 units long, so distance 15 falls 5 units up the second leg, at
        // (10, 5, 0).
        Vector3 p = path.GetValue(path.GetTFromDistance(15f));
        Assert.Equal(new Vector3(10, 5, 0), p);
    }

    [Fact]
    public void LevelDatabaseLoadsTheShippedLevelsAndWaves()
    {
        Database level = LevelDatabase.DB.GetSubDB("levels").GetSubDB("island1").GetSubDB("level1");
        Assert.Equal("Island1Level1", level.GetStringValue("physicalscenename"));
        Database wave = level.GetSubDB("wave1");
        Assert.NotNull(wave);
        // The wave's first group is reached by index, then by its name.
        Assert.Equal(4, wave.GetSubDB(0).GetSubDB("Group0").GetIntValue("count"));
        Assert.True(LevelDatabase.DB.GetSubDB("towers").GetSubDB("Grouper").GetIntValue("cost1") > 0);
    }

    [Fact]
    public void AchievementIsAwardedOnceWhenItsCounterReachesItsTotal()
    {
        Engine.Reset();
        List<AchievementItem> awarded = new List<AchievementItem>();
        // The second callback is never used by this test, so it does nothing.
        AchievementManager.Instance.RegisterCallbacks(a => awarded.Add(a), a => { });
        SelviroAchievementItem item = new SelviroAchievementItem("TestBlasts", 3);
        item.Count++;
        item.Count++;
        Assert.False(item.IsAwarded);
        Assert.Empty(awarded);
        item.Count++;
        item.Count++;
        Assert.True(item.IsAwarded);
        // The fourth increment passes the total but does not award again, so the list holds the
        // item once.
        Assert.Equal(new AchievementItem[] { item }, awarded);
        Assert.Same(item, AchievementManager.Instance.FindAchievement("TestBlasts"));
    }
}
