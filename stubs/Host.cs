// The host's side of the engine stand-in: what Unity's editor, player and headset would do for
// the start program and the tests. Not part of Unity.
using System;
using UnityEngine;

namespace StandIn
{
    public static class Host
    {
        /// <summary>An asset: not updated, not found, only copied by Instantiate. Build its children under it.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { m_IsAsset = true };

        public static void RegisterScene(string name, Action build) => Engine.s_SceneBuilders[name] = build;

        /// <summary>Starts the player on a scene: the clock, keys and head start over.</summary>
        public static void Launch(string scene)
        {
            Time.Reset();
            Input.s_Pressed.Clear();
            Engine.s_Frame = 0;
            Engine.s_HeadYaw = Engine.s_HeadPitch = Engine.s_CenterYaw = 0f;
            Engine.s_Click = false;
            UnityEngine.Random.s_Random = new System.Random(1);
            Application.isPlaying = true;
            Engine.LoadScene(scene);
        }

        public static void Frame(float step) => Engine.Frame(step);

        public static bool Running => Application.isPlaying;

        /// <summary>The key is down in the next frame.</summary>
        public static void Press(string key) => Input.s_Pressed.Add(key.ToLowerInvariant());

        /// <summary>The head pose in degrees: yaw to the right, pitch up.</summary>
        public static void Look(float yaw, float pitch)
        {
            Engine.s_HeadYaw = yaw;
            Engine.s_HeadPitch = pitch;
            Engine.ApplyHead();
        }

        /// <summary>The controller button, handled in the next frame.</summary>
        public static void Click() => Engine.s_Click = true;

        /// <summary>The screen overlay colour drawn in the last frame, if any.</summary>
        public static Color? Flash => Drawing.s_Flash;
        public static Vector3[] Quad => Drawing.s_Quad;
        public static Color QuadColor => Drawing.s_QuadColor;
    }
}
