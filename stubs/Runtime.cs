// Stand-in for Unity's runtime services (Time, Input, Application, scenes, XR, pointer events,
// Camera, Debug and attributes): only the members the game scripts call. Not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float timeSinceLevelLoad => time - s_LevelLoadedAt;
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        internal static float s_LevelLoadedAt;

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
            smoothDeltaTime = Engine.s_Frame == 1 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
        }

        internal static void Reset()
        {
            time = deltaTime = smoothDeltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }

    public enum KeyCode { Escape, N, Q }

    public static class Input
    {
        internal static readonly HashSet<string> s_Pressed = new HashSet<string>();
        static readonly HashSet<string> s_Down = new HashSet<string>();

        /// <summary>True in the one frame after the host pressed the key.</summary>
        public static bool GetKeyDown(string name) => s_Down.Contains(name.ToLowerInvariant());
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString());

        internal static void NextFrame()
        {
            s_Down.Clear();
            s_Down.UnionWith(s_Pressed);
            s_Pressed.Clear();
        }
    }

    public static class Application
    {
        /// <summary>True while the host's loop runs.</summary>
        public static bool isPlaying { get; internal set; }

        /// <summary>Ends the loop.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            isPlaying = false;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The camera tagged "MainCamera".</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SelectionBase : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}

namespace UnityEngine.UI
{
    /// <summary>The game's files import this namespace and use nothing from it.</summary>
    internal static class Namespace { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Destroys every scene object and builds the scene again, at the end of the frame.</summary>
        public static void LoadScene(string name) => Engine.s_PendingScene = name;
        public static Scene GetActiveScene() => new Scene { name = Engine.s_ActiveScene };
    }
}

namespace UnityEngine.XR
{
    public static class XRDevice
    {
        /// <summary>Set by the host; empty when no headset is named.</summary>
        public static string model { get; set; } = "";
    }

    public static class InputTracking
    {
        /// <summary>Makes the present head direction the forward one.</summary>
        public static void Recenter()
        {
            Engine.s_CenterYaw = Engine.s_HeadYaw;
            Engine.ApplyHead();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}
