using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RaceTests
{
    // Six passes of cp1 with cp2 between them, one every 5 s from 5 s on.
    static timer Finish()
    {
        var t = Race.Build();
        for (int n = 0; n < 11; n++)
        {
            Race.Run(5);
            Race.Pass(n % 2 == 0 ? t.cp1 : t.cp2);
        }
        return t;
    }

    /// <summary>
    /// The board is the TextMesh on the child of "CheckPoints".
    /// </summary>
    static TextMesh Board() => (TextMesh)GameObject.Find("CheckPoints").GetComponentInChildren(typeof(TextMesh));

    [Fact]
    public void CountdownShowsThreeTwoOneGoThenGoes()
    {
        var t = Race.Build();
        Assert.Equal("00:00:00", t.timeCounter.text);
        Race.Run(0.5f);
        // At 0.5 s nothing is shown yet; then "3" appears at 1 s, "2" at 2 s, "1" at 3 s and "GO!"
        // at 4 s, and by 5 s the start text's component has been removed.
        Assert.Null(t.start.text);
        Race.Run(0.5f);
        foreach (var text in new[] { "3", "2", "1", "GO!" })
        {
            Assert.Equal(text, t.start.text);
            Race.Run(1);
        }
        Assert.Null(GameObject.Find("start").GetComponentInChildren(typeof(GUIText)));
    }

    [Fact]
    public void ClockShowsTimeSinceGoOnceTheFirstPassIsMade()
    {
        var t = Race.Build();
        Race.Run(10);
        Assert.Equal("00:00:00", t.timeCounter.text);
        Race.Pass(t.cp1);
        Race.Run(77.5f);
        // The pass at 10 s starts the clock, and the check comes at 87.5 s; GO came at 4 s, which
        // leaves 83.5 s, that is 1 min 23.5 s, shown as 01:23:05.
        Assert.Equal("01:23:05", t.timeCounter.text);
    }

    [Fact]
    public void SixPassesShowFiveLapsAndTheTotalThenLeaveTheLevel()
    {
        var t = Finish();
        // The cp1 passes come at 5, 15, 25, 35, 45 and 55 s; counted from GO at 4 s, the last five
        // give 11, 21, 31, 41 and 51 s, and 51 is also the total.
        Assert.Equal(new[] { "00:11:00", "00:21:00", "00:31:00", "00:41:00", "00:51:00", "00:51:00" },
            new[] { t.lap1.text, t.lap2.text, t.lap3.text, t.lap4.text, t.lap5.text, t.totalt.text });
        Assert.True(t.cp2.active && t.lap1.active && t.bestt.active);
        // Two seconds later the truck is off, and thirty seconds after that level 0 has loaded,
        // which clears the scene.
        Race.Run(2);
        Assert.False(t.truck.active);
        Race.Run(30);
        Assert.Equal(0, Application.loadedLevel);
        Assert.Null(GameObject.Find("Truck"));
    }

    [Fact]
    public void WithNothingStoredAFasterRaceStoresAndShowsItsTime()
    {
        PlayerPrefs.DeleteAll();
        // The private static best outlives Build just as PlayerPrefs does, so it is zeroed through
        // reflection.
        typeof(timer).GetField("highestScore", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
        var t = Finish();
        Assert.Equal("00:51:00", t.bestt.text);
        // The best time is stored under the level name, "race" here.
        Assert.Equal(51, PlayerPrefs.GetFloat(Application.loadedLevelName, 0));
    }

    [Fact]
    public void ASlowerRaceKeepsAndShowsTheStoredBest()
    {
        // A stored best of 30 s beats the race's 51 s, so the 30 s stays.
        PlayerPrefs.SetFloat(Application.loadedLevelName, 30);
        var t = Finish();
        Assert.Equal("00:30:00", t.bestt.text);
        Assert.Equal(30, PlayerPrefs.GetFloat(Application.loadedLevelName, 0));
    }

    [Fact]
    public void OnlyCheckpointPassesWhileCp1IsActiveCountAndNoneAfterTheSixth()
    {
        var t = Race.Build();
        Race.Pass(GameObject.Find("respawn"));
        // Touching the respawn gate leaves i at -2; cp1 takes it to -1, and cp2 passed while cp1
        // is inactive does not change it.
        Assert.Equal(-2, t.i);
        Race.Pass(t.cp1);
        Race.Pass(t.cp2);
        Assert.Equal(-1, t.i);

        t = Finish();
        // The clone keeps the comparison from being made against the same array.
        var laps = (string[])t.laps.Clone();
        Race.Run(1);
        Race.Pass(t.cp2);
        Race.Pass(t.cp1);
        Assert.Equal(laps, t.laps);
    }

    [Fact]
    public void GatesAlternateAndTheBoardShowsTheLap()
    {
        var t = Race.Build();
        Race.Pass(t.cp1);
        Assert.Equal(2, CarCheckpoint.currentLap);
        Assert.True(!t.cp1.active && t.cp2.active);
        Race.Run(1);
        // The board is read after a further second has run.
        Assert.Equal("LAP 2", Board().text);
        Assert.False(GameObject.Find("lapFinish").active);
        Race.Pass(t.cp2);
        Race.Run(1);
        Assert.True(t.cp1.active && !t.cp2.active && GameObject.Find("lapFinish").active);
    }

    [Fact]
    public void OtherGatesLeaveTheLapAloneAndTheFifthLapFinishes()
    {
        var t = Race.Build();
        Race.Pass(GameObject.Find("respawn"));
        Assert.Equal("LAP 1", Board().text);
        // Nine passes every 2 s give five cp1 passes, which take the lap from 1 to past 5.
        for (int n = 0; n < 9; n++)
        {
            Race.Run(2);
            Race.Pass(n % 2 == 0 ? t.cp1 : t.cp2);
        }
        Race.Run(1);
        Assert.Equal("FINISH", Board().text);
    }

    [Fact]
    public void StationaryTouchOnTheButtonPutsTheTruckAtTheLastRespawnGate()
    {
        var t = Race.Build();
        var gate = GameObject.Find("respawn").transform;
        Race.Pass(gate.gameObject);
        Race.Touch(TouchPhase.Stationary, 50);
        // The truck takes both the position and the rotation of the gate it last touched.
        Assert.Equal(gate.position, t.transform.position);
        Assert.Equal(gate.rotation, t.transform.rotation);
    }

    [Fact]
    public void TouchOffTheButtonOrAMovingTouchLeavesTheTruck()
    {
        var t = Race.Build();
        Race.Pass(GameObject.Find("respawn"));
        // (500, 500) lies outside the button's 0–100 square, and (50, 50) is inside it but Moved
        // is not Stationary, so the truck stays at the origin.
        Race.Touch(TouchPhase.Stationary, 500);
        Race.Touch(TouchPhase.Moved, 50);
        Assert.Equal(new Vector3(), t.transform.position);
    }

    [Fact]
    public void TruckTurnsAFixedStepAboutUpEachFrame()
    {
        // LoadLevel(0) empties the scene without Build, so this truck alone receives the frame's
        // Update, which turns it 0.01 rad about Y.
        Application.LoadLevel(0);
        var truck = new GameObject("Truck");
        truck.AddComponent<truckScript>();
        Race.Run(1 / 64f);
        Assert.Equal(System.Numerics.Quaternion.CreateFromAxisAngle(System.Numerics.Vector3.UnitY, 0.01f), truck.transform.rotation);
    }
}
