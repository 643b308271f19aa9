/*
 * Drops pickups and pads onto the moving vehicle in the full game scene and checks speed, heading,
 * clock, flashes, sound and portal switching. Pickup places a tagged box of the given size where
 * the player is, so the vehicle touches it at once; Effects is the game's sound-effects source.
 */
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>Pickups and pads placed on the vehicle in the start program's scene.</summary>
public class PickupTests : GameTest
{
    static GameObject Pickup(string tag, float size = 2f)
    {
        GameObject pickup = Make(tag, tag: tag);
        pickup.transform.position = Player.transform.position;
        Box(pickup, size, true);
        return pickup;
    }

    static AudioSource Effects => Find<SoundEffectsBehaviour>().GetComponent<AudioSource>();

    [Fact]
    public void BonusBoostsSpeedForFourSecondsWithGreenFlashAndSoundAndIsRemoved()
    {
        Calibrate();
        StartDriving();
        GameObject bonus = Pickup("Bonus");
        Run(2 * Step);
        // Collected within two frames, the bonus is destroyed and lifts the speed to about 4.98
        // with a green flash and a sound.
        Assert.False(bonus);
        Assert.Equal(4.98f, Speed, 2);
        Assert.Equal(new Color(0.5f, 1f, 0.5f).g, Host.Flash.Value.g);
        Assert.True(Effects.isPlaying);
        Run(3f);
        // The boost fades during its four seconds and is gone by 4.1 s, back at the road speed of
        // 1.98.
        Assert.InRange(Speed, 2f, 4.9f);
        Run(1.1f);
        Assert.Equal(1.98f, Speed, 3);
    }

    [Fact]
    public void OilSlickSkidsThreeSecondsWithFrozenHeadingIndicatorAndFlash()
    {
        Calibrate();
        StartDriving();
        // Destroyed as soon as placed; the checks below show the skid still begins.
        Object.Destroy(Pickup("OilSlick"));
        Host.Frame(Step);
        float heading = Player.transform.eulerAngles.y;
        Host.Look(30f, 0f);
        Run(2.5f);
        // For 2.5 s looking aside leaves the heading unchanged while the slippery indicator shows;
        // by 3.5 s steering works again.
        Assert.Equal(heading, Player.transform.eulerAngles.y, 3);
        Assert.True(Player.m_SlipperyRoadIndicator.enabled);
        Assert.Equal(0.75f, Host.Flash.Value.g, 3);
        Run(1f);
        Assert.False(Player.m_SlipperyRoadIndicator.enabled);
        Assert.True(Player.transform.eulerAngles.y > heading + 5f);
    }

    [Fact]
    public void HazardFireRunsClockThreeTimesAsFastWithGrowingStarsAndOneSound()
    {
        Calibrate();
        StartDriving();
        var clock = Find<ClockBehaviour>();
        Transform star = GameObject.FindGameObjectsWithTag("Bike")[0].transform.GetChild(0);
        float before = clock.getSecondsElapsed();
        // The fire hazard gets a larger six-unit box.
        Pickup("Hazzard", 6f);
        Run(0.25f);
        Assert.True(Effects.isPlaying);
        float scale = star.localScale.x;
        Run(0.75f);
        // One second in the fire adds three seconds to the clock; its sound played once and has
        // ended, and the star is shown and growing.
        Assert.Equal(before + 3f, clock.getSecondsElapsed(), 1);
        Assert.False(Effects.isPlaying);
        Assert.True(star.GetComponent<Renderer>().enabled);
        Assert.True(star.localScale.x > scale);
    }

    [Fact]
    public void PortalSendsVehicleToSpoutFacingItsYawAndSwitchesSceneryMusicAndSky()
    {
        LaunchGame();
        var clip = AudioClip.Create("far music", 8000, 1, 8000, false);
        var sky = new Material();
        GameObject spout = Make("Spout", 200f, 0f, 0f);
        spout.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Renderer near = null, far = null;
        foreach (float x in new[] { 0f, 200f })
        {
            var influence = Make("Influence", x).AddComponent<PortalInfluence>();
            influence.m_Radius = 50f;
            influence.m_SwitchMusic = x > 0f ? clip : null;
            influence.m_SwitchSkybox = x > 0f ? sky : null;
            Renderer scenery = Make("Scenery", x + 5f).AddComponent<Renderer>();
            scenery.gameObject.AddComponent<BasicInfluenceController>();
            if (x > 0f) far = scenery; else near = scenery;
        }
        Run(0.5f);
        // Both scenery renderers are off before the portal is used.
        Assert.False(near.enabled || far.enabled);
        Pickup("Portal").AddComponent<PortalBehaviour>().m_PortalSpout = spout;
        Host.Frame(Step);
        // The vehicle lands one unit above the spout, the flash is compared after dividing out its
        // alpha, and only the far influence with its clip and skybox becomes active.
        Assert.Equal(new Vector3(200f, 1f, 0f), Player.transform.position);
        Assert.Equal(Color.blue, Host.Flash.Value * (1f / Host.Flash.Value.a));
        Assert.True(Effects.isPlaying);
        Assert.True(far.enabled && !near.enabled);
        Assert.Same(clip, Story.m_BackgroundMusic.clip);
        Assert.Same(sky, RenderSettings.skybox);
        Host.Frame(Step);
        // The spout's yaw is applied in the following frame.
        Assert.Equal(90f, Player.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void ForwardPusherPushesVehicleAlongThePadAndFlashes()
    {
        Calibrate();
        StartDriving();
        GameObject pad = Pickup("Untagged", 6f);
        // Turning the pad 90° makes its forward +x, so the push shows as x velocity.
        pad.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        pad.AddComponent<ForwardPusherBehaviour>().m_PushAcceleration = 10000f;
        Run(0.5f);
        Assert.True(Player.GetComponent<Rigidbody>().velocity.x > 1f);
        Assert.Equal(new Color(0.5f, 0.5f, 1f).b, Host.Flash.Value.b);
    }

    [Fact]
    public void ScreenFlashFadesOutOverItsDuration()
    {
        Calibrate();
        // Clicking the menu button starts a full flash that fades linearly, half gone at 0.5 s and
        // removed by 1.1 s.
        Click(0f, -15f);
        Assert.Equal(1f, Host.Flash.Value.a, 2);
        Run(0.5f);
        Assert.Equal(0.5f, Host.Flash.Value.a, 1);
        Run(0.6f);
        Assert.Null(Host.Flash);
    }
}
