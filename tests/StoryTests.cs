/*
 * Plays the game scene end to end through gaze, clicks and key presses. It checks calibration, the
 * start button and clock, dialog pacing with music lowering, the goal sequence of levels one to
 * three, the move to level four, keyboard shortcuts, restart and exit, and the overhead pause
 * menu. Most tests begin with Calibrate, advance time with Run, and read results from scene
 * objects such as the score display and caption. Report hands goal hits to GameStory directly
 * without any driving. Tests that change XRDevice.model or Console.Out restore them in finally
 * blocks.
 */
using System;
using System.IO;
using StandIn;
using UnityEngine;
using UnityEngine.XR;
using Xunit;
using Goals = GameStory.Goals;

/// <summary>Through the start program's scene: calibration, story, dialog, levels, keys and menus.</summary>
public class StoryTests : GameTest
{
    [Fact]
    public void GazeAtRecenterButtonCalibratesAndLaterPressesRecenterWithBlackFlash()
    {
        LaunchGame();
        Host.Look(0f, -15f);
        // After 1.5 s of gazing the calibration message still shows; a second later it has given
        // way to the pointer toward the start button.
        Run(1.5f);
        var recenter = Find<RecenterButtonBehaviour>();
        Assert.True(recenter.m_CalibrationMessage.activeSelf);
        Run(1f);
        Assert.False(recenter.m_CalibrationMessage.activeSelf);
        Assert.True(recenter.m_PointerToStartButton.activeSelf);
        Assert.StartsWith("Welcome, driver.", Caption);

        Host.Look(5f, -15f);
        Host.Click();
        Host.Frame(Step);
        // Recentering zeroes the camera's yaw even though the gaze was at yaw 5, and leaves a
        // near-opaque black flash.
        Assert.Equal(0f, Camera.main.transform.localRotation.eulerAngles.y, 3);
        Assert.Equal(Color.black.r, Host.Flash.Value.r);
        Assert.True(Host.Flash.Value.a > 0.9f);
    }

    [Fact]
    public void StartButtonDrivesAndRunsClockUntilLevelEndPausesAndPullsItOut()
    {
        Calibrate();
        Transform button = Find<StartButtonBehaviour>().transform;
        float outY = button.localPosition.y;
        Assert.Equal(0f, Speed);
        StartDriving();
        Run(1.5f);
        Assert.Equal(1.98f, Speed, 3);
        Assert.Equal(outY - 2f, button.localPosition.y, 3);
        Assert.Equal(1.5f, Find<ClockBehaviour>().getSecondsElapsed(), 1);

        // Ending the level must stop the bike, raise the button back to its starting height and
        // freeze the clock at the time it had reached.
        Find<ScoreBehaviour>().reportEndOfLevel();
        Run(1.5f);
        Assert.Equal(0f, Speed);
        Assert.Equal(outY, button.localPosition.y, 3);
        Assert.Equal(1.5f, Find<ClockBehaviour>().getSecondsElapsed(), 1);
    }

    [Fact]
    public void DialogPlaysChunksInTurnWrapsCaptionsAndLowersMusicWhileSpeaking()
    {
        Calibrate();
        AudioSource music = Story.m_BackgroundMusic;
        Run(0.7f);
        // Captions arrive wrapped with newlines; while the first chunk shows, the music is lowered
        // to about 0.1, and the next chunk follows a second later.
        Assert.Equal("Welcome, driver. This\ncity has far too many old\nhouses.", Caption);
        Assert.Equal(0.1f, music.volume, 1);
        Assert.True(music.isPlaying);
        Run(1f);
        Assert.Equal("Look where you want to go\nand drive into five old\nhouses. The arrow shows\nthe way.", Caption);
        Run(2.5f);
        // Once every chunk has played, the caption clears and the music is back at full volume
        // without having stopped.
        Assert.Equal("", Caption);
        Assert.Equal(1f, music.volume, 1);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void LevelsOneToThreeCountDownTwoGoalsEachThenComplete()
    {
        Calibrate();
        Goals[] goals = { Goals.DestroyingHouses, Goals.DestroyingCars, Goals.DestroyColdHouses, Goals.DestroyComputerStores, Goals.DestroyingTaxis, Goals.DestroyIceCreamTrucks };
        string[] icons = { "house", "car", "cold house", "computer store", "taxi", "ice cream truck" };
        string[] dialogs = { "intro", "cars", "cold", "computer_stores", "taxis", "icecream" };
        var score = Find<ScoreBehaviour>();
        for (int i = 0; i < goals.Length; i++)
        {
            // Goals come in pairs per level, so at i = 2 and i = 4 the next-level button is
            // clicked before waiting for the new goal.
            if (i > 0 && i % 2 == 0) Click(-31f, 0f);
            Run(3f);
            Assert.Equal(goals[i], Story.getCurrentGoal());
            Assert.Equal("5", score.m_DamageDisplay.text);
            Assert.Equal(icons[i], Story.m_TargetIcon.sprite.name);
            Report(goals[i], 1);
            Host.Frame(Step);
            Assert.Equal("4", score.m_DamageDisplay.text);
            Assert.Equal(File.ReadAllText($"Resources/level{i / 2 + 1}/{dialogs[i]}-chatter1-0.txt"), Caption.Replace("\n", " "));
            // Four more reports take the count from 4 to zero and close the goal.
            Report(goals[i], 4);
        }
        Assert.Equal("Level Complete:\nCollateral Damage: $0", score.m_EndOfLevelText.text);
        Assert.True(score.m_EndOfLevelText.gameObject.activeSelf);
        Assert.Equal(0f, Speed);
    }

    [Fact]
    public void NextLevelButtonLeadsThroughTruckMusicToEndlessLevelFour()
    {
        Calibrate();
        // After startStory(3), taxis and then ice-cream trucks are reported, and the truck music
        // plays only while the truck goal is open.
        Story.startStory(3);
        Run(2f);
        Report(Goals.DestroyingTaxis, 5);
        Run(3f);
        Assert.True(Story.m_MusicForIceCreamTruck.isPlaying);
        Report(Goals.DestroyIceCreamTrucks, 5);
        Assert.False(Story.m_MusicForIceCreamTruck.isPlaying);

        GameObject panel = Find<ScoreBehaviour>().m_EndOfLevelText.gameObject;
        Click(-31f, 0f);
        Assert.False(panel.activeSelf);
        Assert.True(Story.m_GameOverController.activeSelf);
        Report(Goals.DestroyingHouses, 1);
        Assert.Equal("9", Find<ScoreBehaviour>().m_DamageDisplay.text);
        Run(2f);
        Report(Goals.DestroyingHouses, 1);
        Run(1.1f);
        // Goals are reported out of turn here: after seven cars the display reads 1, and one taxi
        // brings it back to 9 with the caption switching to the level-four text.
        Report(Goals.DestroyingCars, 7);
        Assert.Equal("1", Find<ScoreBehaviour>().m_DamageDisplay.text);
        Report(Goals.DestroyingTaxis, 1);
        Host.Frame(Step);
        Assert.Equal("9", Find<ScoreBehaviour>().m_DamageDisplay.text);
        Assert.StartsWith("No more rules.", Caption);
    }

    [Fact]
    public void KeysSkipStoryStepKnockDownFloorPiecesAndQuit()
    {
        Calibrate();
        Host.Press("n");
        Host.Frame(Step);
        Assert.Equal(Goals.DestroyingHouses, Story.getCurrentGoal());
        Host.Press("q");
        Run(1f);
        // The "q" key must knock every ExplodeOnGroundBehaviour piece off the floor within a
        // second, while the display shows 0.
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<ExplodeOnGroundBehaviour>(), piece => piece.m_StandingOnFloor);
        Assert.Equal("0", Find<ScoreBehaviour>().m_DamageDisplay.text);
        // Escape must stop the host, which shows as Host.Running being false.
        Host.Press("escape");
        Host.Frame(Step);
        Assert.False(Host.Running);
    }

    [Fact]
    public void RestartReloadsSceneAndExitQuitsOrGoesHomeOnDaydream()
    {
        Calibrate();
        SnowMobileBehaviour before = Player;
        // The restart button reloads the scene, so the player is a new object, the menu is active
        // and the story is back at BeginLevel.
        Click(-39f, 53f);
        Assert.NotSame(before, Player);
        Assert.True(Find<RecenterButtonBehaviour>().menuIsActive());
        Assert.Equal(Goals.BeginLevel, Story.getCurrentGoal());
        Click(39f, 53f);
        Assert.False(Host.Running);

        // On a Daydream model the exit button writes output containing "home" and also stops the
        // host, so Console.Out is captured to check it and restored in the finally block.
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        XRDevice.model = "Daydream View";
        try
        {
            LaunchGame();
            Click(39f, 53f);
        }
        finally
        {
            XRDevice.model = "";
            Console.SetOut(console);
        }
        Assert.False(Host.Running);
        Assert.Contains("home", output.ToString());
    }

    [Fact]
    public void OverheadMenuFadesInLookingUpAndPausesWhileGazedAt()
    {
        LaunchGame();
        Run(0.5f);
        Renderer restart = Find<RestartButtonBehaviour>().GetComponent<Renderer>();
        Assert.False(restart.enabled);
        Host.Look(0f, 63f);
        Run(0.5f);
        Assert.True(restart.enabled);
        Assert.Equal(1f, restart.material.color.a);
        // Gazing at the overhead menu sets timeScale to 0, so Time.time stays fixed through the
        // next half second of frames.
        Assert.Equal(0f, Time.timeScale);
        float paused = Time.time;
        Run(0.5f);
        Assert.Equal(paused, Time.time);
        Host.Look(0f, 0f);
        Run(0.5f);
        // Looking away restores timeScale to 1 and hides the buttons again.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(restart.enabled);
    }
}
