/*
 * Drives the full game scene through Host: each test launches or calibrates the game, steers it
 * with Host.Look, Host.Press and Host.Frame or Run, and then reads positions, speeds, goals and
 * display texts from the game's own components. Speed, Player, Story, Find, Step and the launch
 * helpers come from the GameTest base, so every timing below is counted in its frames. A test that
 * changes static state, such as the XR model, puts it back so later tests start from the default.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.XR;
using Xunit;
using Goals = GameStory.Goals;

/// <summary>Through the start program's scene: gaze, buttons, driving, tiles, targets and HUD.</summary>
public class DrivingTests : GameTest
{
    /// <summary>
    /// Lists every live instance of a type; the target tests use it to count spawned houses and to
    /// compare pooled objects across respawns.
    /// </summary>
    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    [Fact]
    public void GazeMarkerSitsAtNinetyPercentOfHitDistanceAtMostThreeUnits()
    {
        LaunchGame();
        Transform marker = Find<GazeActivator>().m_GazePointerIndicator.transform, head = Camera.main.transform;
        Host.Look(0f, -15f);
        Host.Frame(Step);
        // Ninety percent of a hit distance of 2.4 / cos 15° ≈ 2.485 gives about 2.236 units,
        // checked to three decimals.
        Assert.Equal(0.9f * 2.4f / Mathf.Cos(15f * Mathf.Deg2Rad), Vector3.Distance(marker.position, head.position), 3);
        Host.Look(0f, 30f);
        Host.Frame(Step);
        // At this angle the marker is expected exactly at the three-unit cap rather than at ninety
        // percent of a hit.
        Assert.Equal(3f, Vector3.Distance(marker.position, head.position), 3);
    }

    [Fact]
    public void MenuButtonFiresAfterTurningDwellOrAtOnceOnClickAndPulsesWhilePointedAt()
    {
        LaunchGame();
        var recenter = Find<RecenterButtonBehaviour>();
        var pulse = recenter.GetComponent<PulsatingBehaviour>();
        Host.Look(0f, -15f);
        // One second of pointing opens the menu; the button must then have turned to a yaw between
        // 150 and 190 degrees and be pulsing.
        Run(1f);
        Assert.True(recenter.menuIsActive());
        Assert.InRange(recenter.transform.localEulerAngles.y, 150f, 190f);
        Assert.True(pulse.enabled);
        // Another 1.1 s of dwell fires the button, which closes the menu.
        Run(1.1f);
        Assert.False(recenter.menuIsActive());
        Host.Look(0f, 0f);
        Host.Frame(Step);
        Assert.False(pulse.enabled);
        // Looking away both stops the pulse and restores the unit scale, so a pulse cut mid-cycle
        // leaves no enlarged button.
        Assert.Equal(Vector3.one, recenter.transform.localScale);
        StartDriving();
        Assert.True(Speed > 0f);
    }

    [Fact]
    public void OnDaydreamDwellIsOffAndRecenterActivatesItselfAfterThreeSeconds()
    {
        XRDevice.model = "Daydream View";
        try
        {
            LaunchGame();
            Host.Look(31f, 0f);
            // With a Daydream model set, 2.9 s of gaze has not moved the story past BeginLevel, so
            // dwell is off; by 4.9 s the recenter has fired on its own and the story is at
            // Talking1 with the vehicle still at rest.
            Run(2.9f);
            Assert.Equal(Goals.BeginLevel, Story.getCurrentGoal());
            Run(2f);
            Assert.Equal(Goals.Talking1, Story.getCurrentGoal());
            Assert.Equal(0f, Speed);
        }
        finally
        {
            // XRDevice.model is static, so it is reset even when an assert fails, keeping later
            // tests on the empty model.
            XRDevice.model = "";
        }
    }

    [Fact]
    public void LookingSidewaysTurnsAndLeansTheVehicle()
    {
        Calibrate();
        StartDriving();
        Transform bike = GameObject.FindGameObjectsWithTag("Bike")[0].transform;
        Host.Look(30f, 0f);
        Run(1f);
        // Looking 30 degrees aside for one second turns the vehicle 20 to 26 degrees; a bike local
        // z of 356 to 358 is the wrapped value of a lean between -4 and -2 degrees.
        Assert.InRange(Player.transform.eulerAngles.y, 20f, 26f);
        Assert.InRange(bike.localEulerAngles.z, 356f, 358f);
        Host.Look(-30f, 0f);
        Run(2f);
        // Two seconds looking the other way takes the heading back past zero to between 320 and
        // 340, that is -40 to -20 degrees.
        Assert.InRange(Player.transform.eulerAngles.y, 320f, 340f);
    }

    [Fact]
    public void SpeedIsSetByRoadOrOffRoadAndNeverExceeded()
    {
        Calibrate();
        StartDriving();
        Run(0.5f);
        // On the road the speed settles at 1.98 within half a second.
        Assert.Equal(1.98f, Speed, 3);
        // Lifting the vehicle five units off the tiles counts as off-road and drops the speed to
        // 1.
        Player.transform.position += new Vector3(0f, 5f, 0f);
        Host.Frame(Step);
        Assert.Equal(1f, Speed, 3);
        // A huge forward force still leaves the speed at 1, so forces cannot push past the current
        // limit.
        Player.GetComponent<Rigidbody>().AddForce(Player.transform.forward * 10000f);
        Host.Frame(Step);
        Assert.Equal(1f, Speed, 3);
    }

    [Fact]
    public void TileGridFollowsThePlayerRemovingOneFarTileAFrameAndRefreshesGoalState()
    {
        LaunchGame();
        Host.Frame(Step);
        // A fresh grid around the start holds 25 road tiles.
        Assert.Equal(25, GameObject.FindGameObjectsWithTag("Road").Length);
        // Jumping 48 units along x adds the tiles ahead at once (25 become 34), while far ones go
        // one per frame.
        Player.transform.position = new Vector3(48f, 0.5f, 0f);
        // The stale text proves the damage display is rewritten when the grid moves.
        Find<ScoreBehaviour>().m_DamageDisplay.text = "stale";
        Host.Frame(Step);
        Assert.Equal(34, GameObject.FindGameObjectsWithTag("Road").Length);
        Assert.Equal("0", Find<ScoreBehaviour>().m_DamageDisplay.text);
        Run(0.5f);
        GameObject[] tiles = GameObject.FindGameObjectsWithTag("Road");
        // Half a second gives enough frames to remove the nine extra tiles; the 25 left all lie
        // between x 0 and 96.
        Assert.Equal(25, tiles.Length);
        Assert.All(tiles, tile => Assert.InRange(tile.transform.position.x, 0f, 96f));
    }

    [Fact]
    public void TargetsSpawnForAllowedGoalsAndComeBackFromThePoolStandingAndWhole()
    {
        LaunchGame();
        Run(0.1f);
        // No targets exist at 0.1 s; by 3.2 s 25 have spawned, all for the DestroyingHouses goal.
        Assert.Empty(All<DestructableTargetClassifier>());
        Run(3.1f);
        DestructableTargetClassifier[] first = All<DestructableTargetClassifier>();
        Assert.Equal(25, first.Length);
        Assert.All(first, target => Assert.Equal(Goals.DestroyingHouses, target.m_TypeOfTarget));
        foreach (var target in first) target.destroyEverything();
        Run(1f);
        Player.transform.position = new Vector3(240f, 0.5f, 0f);
        Run(4f);
        DestructableTargetClassifier[] again = All<DestructableTargetClassifier>();
        // After destroying them and moving to x 240, at least one respawned target is an object
        // from the first batch, and every one is standing again with all six renderers.
        Assert.Contains(again, first.Contains);
        Assert.All(again, target =>
        {
            Assert.True(target.isStillStanding());
            Assert.Equal(6, target.GetComponentsInChildren<Renderer>().Length);
        });

        // A spawner that puts the bodies to sleep: its roof rests on the road and stays up.
        Box(Make("Road", 500f, 0f, 0f, "Road"), 4f);
        var spawner = Make("Spawner", 500f).AddComponent<EntitySpawnerBehaviour>();
        spawner.m_PrefabToSpawn = first[0].m_OriginalPrefab;
        spawner.m_SpawnOnlyForTheseGoals = new Goals[0];
        spawner.m_SleepPhysicsOnStart = true;
        // An empty goal list still lets this spawner produce a target within 3.7 s, and its fifth
        // piece stays active after resting on the road with sleeping bodies.
        Run(3.7f);
        Assert.True(spawner.transform.GetChild(0).GetChild(4).gameObject.activeSelf);
    }

    [Fact]
    public void PiecesGoWhenTouchedFallenOrKnockedLooseAndTheTargetFallsAtTwoThirds()
    {
        LaunchGame();
        Run(3.2f);
        DestructableTargetClassifier house = All<DestructableTargetClassifier>()[0], other = All<DestructableTargetClassifier>()[1];
        ExplodeOnGroundBehaviour[] pieces = house.GetComponentsInChildren<ExplodeOnGroundBehaviour>();
        GameObject sign = house.GetComponentsInChildren<DestroyWithParentBehaviour>()[0].gameObject;
        Player.transform.position = house.transform.position + new Vector3(-1.4f, 0.5f, -1.4f);
        Run(0.9f);
        // Driving into the house costs 250, shown as -250$; the touched piece lingers past 0.9 s
        // and is gone by 1.1 s while the house still stands.
        Assert.Equal("-250$", Find<ScoreBehaviour>().m_ScoreDisplay.text);
        Assert.True(pieces[0].gameObject.activeSelf);
        Run(0.2f);
        Assert.False(pieces[0].gameObject.activeSelf);
        Assert.True(house.isStillStanding());

        // Pushing the fifth piece down topples the house within 0.7 s; its sign goes with it, and
        // 0.6 s later no piece of the house is active.
        pieces[4].GetComponent<Rigidbody>().AddForce(new Vector3(0f, -320f, 0f));
        Run(0.5f);
        Assert.True(pieces[4].gameObject.activeSelf);
        Run(0.2f);
        Assert.False(house.isStillStanding());
        Assert.False(sign.activeSelf);
        Run(0.6f);
        Assert.DoesNotContain(pieces, piece => piece.gameObject.activeSelf);

        ExplodeOnGroundBehaviour loose = other.GetComponentsInChildren<ExplodeOnGroundBehaviour>()[0];
        // A piece lifted two units and pushed down stays active at 3.9 s and is removed by 5.1 s.
        loose.transform.localPosition += new Vector3(0f, 2f, 0f);
        loose.GetComponent<Rigidbody>().AddForce(new Vector3(0f, -320f, 0f));
        Run(3.9f);
        Assert.True(loose.gameObject.activeSelf);
        Run(1.2f);
        Assert.False(loose.gameObject.activeSelf);
    }

    [Fact]
    public void PointerPointsLevelAtTheClosestStandingTargetOfTheGoalAndRestsWithNone()
    {
        Calibrate();
        Host.Press("n");
        Run(0.1f);
        Transform pointer = Find<DestructionPointerBehaviour>().transform;
        DestructableTargetClassifier closest = All<DestructableTargetClassifier>().OrderBy(t => Vector3.Distance(t.transform.position, pointer.position)).First();
        Vector3 toTarget = closest.transform.position - pointer.position;
        // The pointer's forward equals the flattened direction to the nearest target, so it turns
        // only about the vertical axis.
        Assert.Equal(new Vector3(toTarget.x, 0f, toTarget.z).normalized, pointer.forward);
        foreach (var target in All<DestructableTargetClassifier>()) target.destroyEverything();
        Run(0.1f);
        // With no standing target left the pointer returns to its resting local rotation.
        Assert.Equal(Quaternion.identity, pointer.localRotation);
    }

    [Fact]
    public void ClockShowsMinutesAndSecondsFromStartAndScoreShowsFallingDamage()
    {
        Calibrate();
        var clock = Find<ClockBehaviour>();
        var score = Find<ScoreBehaviour>();
        // The clock reads 00:00 until driving starts.
        Assert.Equal("00:00", clock.GetComponent<TextMesh>().text);
        StartDriving();
        Run(1.1f);
        clock.addTime(60f);
        Host.Frame(Step);
        // 1.1 s of driving plus 60 added seconds is 61.1 s, shown as 01:01 with the fraction
        // dropped.
        Assert.Equal("01:01", clock.GetComponent<TextMesh>().text);
        score.increment(-250.5f);
        score.increment(100f);
        // -250.5 shows as -250 and the later +100 does not raise the display.
        Assert.Equal("-250$", score.m_ScoreDisplay.text);
        Transform stats = score.m_StatsDisplay.transform;
        Host.Press("n");
        Run(1.1f);
        float raised = stats.localPosition.y;
        score.reportTargetsLeft(0);
        Run(1.1f);
        // Reporting no targets left lowers the stats display 0.3 below where it stood after the n
        // press.
        Assert.Equal(raised - 0.3f, stats.localPosition.y, 3);
    }
}
