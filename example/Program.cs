using System;
using System.Globalization;
using System.Linq;
using StandIn;
using UnityEngine;

/// <summary>
/// Plays the headset from standard input: look YAW PITCH, click, key NAME, wait SECONDS.
/// After each command it prints what the rider sees.
/// </summary>
public static class Program
{
    /// <summary>A frame step that is exact in binary, so runs repeat and the FPS reads whole.</summary>
    public const float Step = 1f / 32f;

    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The headset's model, if given: "Daydream View" plays as on a Daydream headset.
        if (args.Length > 0) UnityEngine.XR.XRDevice.model = args[0];
        GameScene.Register();
        Host.Launch(GameScene.Name);
        Host.Frame(Step);
        Print();
        string line;
        while (Host.Running && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                Run(words);
            }
            catch (FormatException)
            {
                Console.WriteLine("commands: look YAW PITCH | click | key NAME | wait SECONDS");
                continue;
            }
            Print();
        }
        if (!Host.Running) Console.WriteLine("The game has quit.");
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "look" when words.Length == 3:
                Host.Look(float.Parse(words[1]), float.Parse(words[2]));
                Host.Frame(Step);
                break;
            case "click":
                Host.Click();
                Host.Frame(Step);
                break;
            case "key" when words.Length == 2:
                Host.Press(words[1]);
                Host.Frame(Step);
                break;
            case "wait" when words.Length == 2:
                for (int i = (int)Math.Round(float.Parse(words[1]) / Step); i > 0 && Host.Running; i--) Host.Frame(Step);
                break;
            default:
                throw new FormatException();
        }
    }

    static void Print()
    {
        var score = UnityEngine.Object.FindObjectOfType<ScoreBehaviour>();
        var story = GameStory.getGlobalInstance();
        var player = UnityEngine.Object.FindObjectOfType<SnowMobileBehaviour>();
        var pointer = UnityEngine.Object.FindObjectOfType<DestructionPointerBehaviour>();
        if (!score || !story || !player) return;
        string caption = UnityEngine.Object.FindObjectOfType<StroyDialogBehaviour>().m_TextBox.text;
        Console.WriteLine("  caption: " + caption.Replace("\n", " / "));
        Sprite icon = story.m_TargetIcon.sprite;
        Console.WriteLine("  clock " + UnityEngine.Object.FindObjectOfType<ClockBehaviour>().GetComponent<TextMesh>().text
            + " | score " + score.m_ScoreDisplay.text + " | targets left " + score.m_DamageDisplay.text + " | icon " + (icon ? icon.name : "none"));
        if (score.m_EndOfLevelText.gameObject.activeInHierarchy) Console.WriteLine("  " + score.m_EndOfLevelText.text.Replace("\n", " / "));
        Console.WriteLine("  goal " + story.getCurrentGoal());
        string music = string.Join(", ", new[] { story.m_BackgroundMusic, story.m_MusicForIceCreamTruck }
            .Where(source => source.isPlaying).Select(source => source.clip.name + " " + source.volume.ToString("0.00")));
        if (music != "") Console.WriteLine("  music " + music);
        Console.WriteLine("  player at " + player.transform.position + " heading " + player.transform.eulerAngles.y.ToString("0")
            + " speed " + player.GetComponent<Rigidbody>().velocity.magnitude.ToString("0.00"));
        Console.WriteLine("  pointer heading " + pointer.transform.eulerAngles.y.ToString("0"));
        if (Host.Flash.HasValue && Host.Flash.Value.a > 0f) Console.WriteLine("  flash " + Host.Flash.Value);
    }
}
