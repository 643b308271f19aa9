/*
 * Builds small scenes from single game components placed with the Part and Make helpers, then runs
 * frames and checks positions, scales, audio state and text. Each Launch callback sets up objects
 * before the first frame, and the references it captures are read afterwards. Movers, portal
 * influence, music, animations, randomizers and the FPS counter are each tested in their own
 * scene.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>Parts in small scenes built with the stand-in and the game's own classes.</summary>
public class PartsTests : SceneTest
{
    /// <summary>
    /// Creates a named object at a position, adds one component of the given type and returns that
    /// component.
    /// </summary>
    static T Part<T>(string name, float x = 0f, float y = 0f, float z = 0f) where T : Component => Make(name, x, y, z).AddComponent<T>();

    [Fact]
    public void MoversFollowTheirPointsLevelByTransformOrByForceAndAccelerateTriggerSendsBack()
    {
        MoveThroughTargetList cyclic = null, once = null;
        MoveThroughTargetListWithPhysics pushed = null;
        Rigidbody ball = null;
        Launch(() =>
        {
            var points = new List<GameObject> { Make("A", 4f, 3f, 0f), Make("B", 4f, 3f, 4f) };
            cyclic = Part<MoveThroughTargetList>("Cyclic");
            once = Part<MoveThroughTargetList>("Once");
            // Both movers share the same two points, both three units up, at four units per
            // second.
            foreach (var mover in new[] { cyclic, once }) { mover.m_Targets = points; mover.m_Speed = 4f; }
            once.m_CyclicMovement = false;
            pushed = Part<MoveThroughTargetListWithPhysics>("Pushed", 0f, 0f, 10f);
            pushed.gameObject.AddComponent<Rigidbody>();
            pushed.m_Targets = new List<GameObject> { Make("C", 4f, 0f, 10f) };
            pushed.m_Speed = 2f;
            pushed.m_CyclicMovement = false;
            var accelerate = Part<AccelerateOnEnterTrigger>("Ball", 0f, 0f, 20f);
            ball = accelerate.gameObject.AddComponent<Rigidbody>();
            accelerate.target = Make("Goal", 10f, 0f, 20f);
        });
        float furthest = 0f;
        bool sentBack = false;
        // Frames are run by hand so the ball's x can be sampled each frame to catch the moment it
        // is sent back.
        for (int i = 0; i < 70; i++)
        {
            float before = ball.transform.position.x;
            Host.Frame(Step);
            furthest = Mathf.Max(furthest, ball.transform.position.x);
            sentBack |= ball.transform.position.x < before;
        }
        // The one-shot mover stops on the last point but stays at y 0, so movers follow the points
        // only horizontally.
        Assert.Equal(new Vector3(4f, 0f, 4f), once.transform.position);
        // The cyclic one has turned back towards the first point and lies between z 3 and 3.9.
        Assert.InRange(cyclic.transform.position.z, 3f, 3.9f);
        Assert.Equal(0f, cyclic.transform.position.y);
        // The ball, pushed towards the goal at x 10, must turn back at least once, never pass x
        // 12, and end moving forward faster than 10.
        Assert.True(sentBack && furthest < 12f && ball.velocity.x > 10f);
        float coasting = pushed.GetComponent<Rigidbody>().velocity.magnitude;
        Assert.InRange(coasting, 0.5f, 2f);
        Run(1f);
        // The physics mover, past its one target, keeps exactly the same speed for another second.
        Assert.Equal(coasting, pushed.GetComponent<Rigidbody>().velocity.magnitude);
    }

    [Fact]
    public void PortalInfluenceSwitchesPartsOffAndOnAsTheirCodeSays()
    {
        Renderer house = null, outside = null;
        Rigidbody body = null;
        MoveThroughTargetList mover = null, triggered = null;
        MeteorBehaviour meteor = null;
        Launch(() =>
        {
            house = Part<Renderer>("House", 5f);
            house.gameObject.AddComponent<BasicInfluenceController>();
            body = Make("Cart", 5f, 0f, 0f, parent: house.gameObject).AddComponent<Rigidbody>();
            body.velocity = Vector3.one;
            outside = Part<Renderer>("Outside", 100f);
            outside.gameObject.AddComponent<BasicInfluenceController>();
            mover = Part<MoveThroughTargetList>("Mover");
            triggered = Part<MoveThroughTargetList>("Triggered", 0f, 0f, 2f);
            triggered.m_RequiresTrigger = true;
            // Both movers head for a point nine units along z; the triggered one waits for
            // onTriggered.
            foreach (var m in new[] { mover, triggered }) m.m_Targets = new List<GameObject> { Make("Far", 0f, 0f, 9f) };
            meteor = Part<Renderer>("Meteor", 3f).gameObject.AddComponent<MeteorBehaviour>();
            foreach (string name in new[] { "Smoke", "Fire", "Explosion" }) Part<ParticleSystem>(name);
            var systems = Object.FindObjectsOfType<ParticleSystem>();
            meteor.m_SmokeTrail = systems[0];
            meteor.m_Fire = systems[1];
            meteor.m_Explosion = systems[2];
            // A 60-unit radius covers the house at x 5 and the parts at the origin, but not the
            // renderer at x 100.
            Part<PortalInfluence>("Influence").m_Radius = 60f;
        });
        var influence = Find<PortalInfluence>();
        Host.Frame(Step);
        triggered.onTriggered(Vector3.zero);
        meteor.onTriggered(Vector3.zero);
        Host.Frame(Step);
        // Disabling freezes what lies in range: the house renderer turns off, the child body's
        // velocity is zeroed, the mover stops, and the triggered meteor loses its script, renderer
        // and smoke.
        influence.disableAllObjectsInfluencedByThePortal();
        Vector3 moverAt = mover.transform.position;
        Run(0.5f);
        Assert.False(house.enabled);
        Assert.True(outside.enabled);
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.Equal(moverAt, mover.transform.position);
        Assert.False(meteor.enabled || meteor.GetComponent<Renderer>().enabled || meteor.m_SmokeTrail.isPlaying);

        // Enabling brings back the renderer and the plain mover, but the already triggered mover
        // stays put and the meteor stays disabled.
        influence.enableAllObjectsInfluencedByThePortal();
        Vector3 triggeredAt = triggered.transform.position;
        Run(0.5f);
        Assert.True(house.enabled);
        Assert.True(mover.transform.position.z > moverAt.z);
        Assert.Equal(triggeredAt, triggered.transform.position);
        Assert.False(meteor.enabled);
    }

    [Fact]
    public void MusicPlayerResumesEachClipWhereItWasLeftWithFadeIn()
    {
        // Each clip is 600000 samples at 10000 Hz, that is 60 s, so the seconds played fit well
        // inside it.
        var city = AudioClip.Create("city", 600000, 1, 10000, false);
        var forest = AudioClip.Create("forest", 600000, 1, 10000, false);
        AudioSource source = null;
        Launch(() =>
        {
            source = Part<AudioSource>("Music");
            source.clip = city;
            source.gameObject.AddComponent<MusicPlayerBehaviour>();
        });
        var player = Find<MusicPlayerBehaviour>();
        Run(2f);
        // Switching to a clip not played before starts it from zero at full volume.
        player.switchMusic(forest);
        Assert.Equal(0f, source.time);
        Assert.Equal(1f, source.volume);
        Run(1f);
        // Returning to the city clip resumes at the two seconds it had reached and starts silent,
        // rising to about 0.5 after 2.5 s, roughly 0.2 per second.
        player.switchMusic(city);
        Assert.Equal(2f, source.time, 1);
        Assert.Equal(0f, source.volume);
        Run(2.5f);
        Assert.Equal(0.5f, source.volume, 1);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void AnimationsSwayRotatePulseBobAndLower()
    {
        SineMovementBehaviour sway = null;
        Transform spinner = null, pulse = null, bob = null;
        LowerWhenDisabledBehaviour panel = null;
        Launch(() =>
        {
            sway = Part<SineMovementBehaviour>("Sway");
            sway.SwayDirection = new Vector3(0f, 1f, 0f);
            spinner = Part<ConstantRotationBehaviour>("Spinner").transform;
            spinner.GetComponent<ConstantRotationBehaviour>().m_Rotation = new Vector3(0f, 90f, 0f);
            pulse = Part<PulsatingBehaviour>("Pulse").transform;
            bob = Part<StartButtonIndicator>("Bob", 1f).transform;
            panel = Part<LowerWhenDisabledBehaviour>("Panel", 0f, 2f);
            panel.m_DisplaceBy = new Vector3(0f, -1f, 0f);
        });
        float low = 1f, high = -1f, smallest = 2f, largest = 0f, bobLow = 2f, bobHigh = 0f;
        // Frames are stepped one by one to record the extremes of each animation.
        for (int i = 0; i < 210; i++)
        {
            Host.Frame(Step);
            low = Mathf.Min(low, sway.transform.localPosition.y);
            high = Mathf.Max(high, sway.transform.localPosition.y);
            smallest = Mathf.Min(smallest, pulse.localScale.x);
            largest = Mathf.Max(largest, pulse.localScale.x);
            bobLow = Mathf.Min(bobLow, bob.localPosition.z);
            bobHigh = Mathf.Max(bobHigh, bob.localPosition.z);
            // After the 32nd frame the spinner, at 90° per second, must read 90°, which holds when
            // 32 frames make one second, matching the 32 the FPS test expects.
            if (i == 31) Assert.Equal(90f, spinner.eulerAngles.y, 1);
            // Lowering at frame 100 leaves the rest of the run for the panel to move from y 2 by
            // its full displacement down to 1.
            if (i == 100) panel.SetIsLowered(true);
        }
        // The sway spans its full unit amplitude, the pulse grows to between 1.04 and 1.05 but
        // never below 1, and the bob moves about 0.06 each way along z.
        Assert.True(low < -0.99f && high > 0.99f);
        Assert.True(smallest >= 1f && largest > 1.04f && largest <= 1.05f);
        Assert.True(bobLow < -0.059f && bobHigh > 0.059f);
        Assert.Equal(1f, panel.transform.localPosition.y, 3);
    }

    [Fact]
    public void VarietyKeepsOnePartOfEachTypeOneChildAndRandomizesScaleYawAndAnimationStart()
    {
        GameObject house = null, choice = null;
        Transform scaled = null, turned = null;
        Animator animator = null;
        string[] types = { "base", "door", "fence", "garage", "windowsa", "windowsb" };
        Launch(() =>
        {
            house = Part<HouseRandomizer>("House").gameObject;
            foreach (string type in types)
            {
                // Three candidates of each of the six types give 18 children, of which one per
                // type must stay active.
                for (int i = 0; i < 3; i++) Make(type + i, parent: house);
            }
            var random = Part<EnableRandomChildBehaviour>("Choice");
            choice = random.gameObject;
            random.m_EnableOneOfThese = new[] { Make("a", parent: choice), Make("b", parent: choice), Make("c", parent: choice) };
            var scale = Part<RandomScale>("Scaled");
            scale.m_Variation = 0.5f;
            scaled = scale.transform;
            turned = Part<RandomYRotation>("Turned").transform;
            animator = Part<Animator>("Animated");
            animator.gameObject.AddComponent<AnimationDesync>();
        });
        Host.Frame(Step);
        foreach (string type in types)
        {
            Assert.Single(Enumerable.Range(0, 18).Select(i => house.transform.GetChild(i).gameObject), go => go.name.StartsWith(type) && go.activeSelf);
        }
        Assert.Single(Enumerable.Range(0, 3), i => choice.transform.GetChild(i).gameObject.activeSelf);
        // With a variation of 0.5 the random scale stays between 0.5 and 1.
        Assert.InRange(scaled.localScale.x, 0.5f, 1f);
        // Only the yaw is randomized; pitch and roll stay zero.
        Assert.Equal(new Vector3(0f, turned.eulerAngles.y, 0f), turned.eulerAngles);
        // The desync places the animation somewhere within its first cycle.
        Assert.InRange(animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 0f, 1f);
    }

    [Fact]
    public void FpsShowsWholeFramesPerSecond()
    {
        TextMesh text = null;
        Launch(() =>
        {
            text = Part<TextMesh>("FPS");
            text.gameObject.AddComponent<FpsBehaviour>().m_TextMesh = text;
        });
        Run(0.5f);
        // Half a second of frames is reported as whole frames per second: 32.
        Assert.Equal("32 FPS", text.text);
    }
}
