/*
 * Checks small game rules on their own: clock text formatting, the headset-model test for
 * Daydream, GameTimer progress over running frames, and that a target counts once and an unknown
 * chatter key leaves the caption unchanged. The timer and story tests launch the game scene and
 * advance it in fixed steps with Run.
 */
using StandIn;
using UnityEngine;
using UnityEngine.XR;
using Xunit;

/// <summary>Rules and branches the game rests on.</summary>
public class RulesTests : GameTest
{
    /// <summary>
    /// 125 seconds is 2 minutes 5 seconds, giving "02:05"; 6000 seconds is 100 minutes, so the
    /// minutes field grows past two digits instead of wrapping.
    /// </summary>
    [Theory]
    [InlineData(125, "02:05")]
    [InlineData(6000, "100:00")]
    public void ClockFormatsMinutesAndSecondsWideningPastNinetyNineMinutes(long seconds, string shown)
    {
        Assert.Equal(shown, ClockBehaviour.formatTimeString(seconds));
    }

    [Theory]
    [InlineData("Daydream View", true)]
    [InlineData("Google Daydream", true)]
    [InlineData("Cardboard", false)]
    [InlineData("", false)]
    public void DaydreamIsAnyModelNamingDayAndDream(string model, bool daydream)
    {
        // XRDevice.model is global, so the finally block resets it to empty and later tests do not
        // see this model.
        XRDevice.model = model;
        try
        {
            Assert.Equal(daydream, GazeActivator.runningOnDayDream());
        }
        finally
        {
            XRDevice.model = "";
        }
    }

    [Fact]
    public void TimerOfZeroDurationIsDoneAndProgressStopsAtOne()
    {
        LaunchGame();
        var instant = new GameTimer(0f);
        var timer = new GameTimer(1f);
        Assert.Equal(1f, instant.getProgress());
        Run(0.25f);
        Assert.False(instant.isInProgress());
        // A quarter of the one-second duration has passed, so progress is 0.25 to three decimals.
        Assert.Equal(0.25f, timer.getProgress(), 3);
        Run(1f);
        Assert.Equal(1f, timer.getProgress());
        Assert.False(timer.isInProgress());
    }

    [Fact]
    public void StoryHearsOfATargetOnceAndUnknownChatterLeavesSpeechAlone()
    {
        Calibrate();
        Host.Press("n");
        Run(0.1f);
        DestructableTargetClassifier house = Object.FindObjectsOfType<DestructableTargetClassifier>()[0];
        // Destroying the same house twice must count once, so the display reads 4, one below the 5
        // a fresh goal shows.
        house.destroyEverything();
        house.destroyEverything();
        Assert.Equal("4", Find<ScoreBehaviour>().m_DamageDisplay.text);
        Run(0.1f);
        string chatter = Caption;
        Find<StroyDialogBehaviour>().triggerChatter("level1/no-such-line");
        Run(0.1f);
        Assert.Equal(chatter, Caption);
        // The caption must be non-empty, or the equality check above would pass without proving
        // anything.
        Assert.NotEqual("", chatter);
    }
}
