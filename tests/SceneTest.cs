/*
 * Gives tests a base for building and launching scenes through Host and stepping them frame by
 * frame. Launch registers each build callback under a fresh numbered name, and LaunchGame starts
 * the game's own scene. Run turns seconds into a count of fixed Step frames, and Make, Box and
 * Find set up and look up objects. GameTest adds helpers that drive the game as a rider would:
 * Calibrate, Click and StartDriving aim the gaze and click, and Report feeds goal hits straight to
 * the story.
 */
using System;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene with the engine stand-in and runs its frames.</summary>
public abstract class SceneTest
{
    protected const float Step = Program.Step;
    /// <summary>
    /// Counter behind unique scene names; it is static, so it keeps growing across every test in
    /// the run.
    /// </summary>
    static int s_Scenes;

    protected static void Launch(Action build)
    {
        string name = "test scene " + ++s_Scenes;
        Host.RegisterScene(name, build);
        Host.Launch(name);
    }

    protected static void LaunchGame()
    {
        GameScene.Register();
        Host.Launch(GameScene.Name);
    }

    protected static void Run(float seconds)
    {
        // Rounds to the nearest whole number of frames, so a duration under half a Step runs no
        // frames at all.
        for (int i = (int)Math.Round(seconds / Step); i > 0; i--) Host.Frame(Step);
    }

    protected static GameObject Make(string name, float x = 0f, float y = 0f, float z = 0f, string tag = "Untagged", GameObject parent = null)
    {
        var go = new GameObject(name) { tag = tag };
        // A null parent leaves the object at the scene root, where localPosition is also its world
        // position.
        go.transform.parent = parent ? parent.transform : null;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    protected static BoxCollider Box(GameObject go, float size = 1f, bool isTrigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(size, size, size);
        box.isTrigger = isTrigger;
        return box;
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
}

/// <summary>Drives the start program's game scene as the rider would.</summary>
public abstract class GameTest : SceneTest
{
    protected static GameStory Story => GameStory.getGlobalInstance();
    protected static SnowMobileBehaviour Player => Find<SnowMobileBehaviour>();
    protected static float Speed => Player.GetComponent<Rigidbody>().velocity.magnitude;
    protected static string Caption => Find<StroyDialogBehaviour>().m_TextBox.text;

    /// <summary>Lets the first targets spawn, then gazes at the recenter button until it fires.</summary>
    protected static void Calibrate()
    {
        LaunchGame();
        Run(3.2f);
        Host.Look(0f, -15f);
        Run(2.5f);
        Host.Look(0f, 0f);
    }

    protected static void Click(float yaw, float pitch)
    {
        Host.Look(yaw, pitch);
        Host.Click();
        // One frame after the click lets the gazed button react before the view returns to
        // straight ahead.
        Host.Frame(Step);
        Host.Look(0f, 0f);
    }

    protected static void StartDriving() => Click(31f, 0f);

    protected static void Report(GameStory.Goals goal, int times)
    {
        for (int i = 0; i < times; i++) Story.ReportTargetDestroyed(goal);
    }
}
