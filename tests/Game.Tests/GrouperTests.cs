using System.Reflection;
using UnityEngine;
using Xunit;

// The grouper's catch in a level: the crab it carries home is chewed and spat out at any game speed.
public class GrouperTests
{
    [Fact]
    public void AGrouperCarryingACrabHomeAtDoubleSpeedReachesItsBaseAndSpitsTheCrab()
    {
        ProgressionTests.Boot();
        UnityEngine.Random.seed = 1;
        ProgressionTests.LoadLevel(1);
        Assert.Equal(string.Empty, Program.Tap("BuildPad0"));
        Engine.RunFrames(30);
        Assert.Equal(string.Empty, Program.Tap("BuildGrouper"));
        Grouper grouper = (Grouper)GameObject.Find("BuildPad0").GetComponent<TowerBuilder>().CurrentTower;
        Enemy crab = null;
        for (int i = 0; i < 3000 && crab == null; i++)
        {
            Engine.RunFrames(1);
            crab = grouper.GetComponentInChildren<Enemy>();
        }
        Assert.NotNull(crab);

        // At speed 2 a frame's step home is 2/3 of a unit: the fish 0.32 short of its base would land 0.35 past it.
        Assert.Equal(string.Empty, Program.Tap("Speed"));
        BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
        Vector3 home = (Vector3)typeof(Grouper).GetField("fishStartingPos", own).GetValue(grouper);
        typeof(Grouper).GetField("lastPos", own).SetValue(grouper, (Vector3?)(home + Vector3.up * 0.32f));
        Engine.RunFrames(90);
        Assert.False(crab, "the crab is still held");
    }
}
