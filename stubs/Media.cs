// Stand-in for Unity's sound, text, resources and drawing: only the members the game scripts
// call. Nothing is rendered or heard; what is drawn is recorded for the host to read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// Only the name and the length are kept, and channels and stream are ignored; Unity's
        /// Create also builds a clip that holds sample data.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };

        /// <summary>The length from a WAV file's header: data bytes over bytes per second.</summary>
        internal static AudioClip FromWav(string name, byte[] wav)
        {
            int byteRate = 0, dataSize = 0;
            for (int pos = 12; pos + 8 <= wav.Length;)
            {
                string id = Encoding.ASCII.GetString(wav, pos, 4);
                int size = BitConverter.ToInt32(wav, pos + 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(wav, pos + 16);
                if (id == "data") dataSize = size;
                pos += 8 + size + (size & 1);
            }
            return new AudioClip { name = name, length = byteRate == 0 ? 0f : (float)dataSize / byteRate };
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; private set; }
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        internal TextAsset(byte[] content) { bytes = content; }
    }

    public static class Resources
    {
        /// <summary>From the Resources folder beside the program: .txt for text, .wav for sound; null when absent.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Reads loose .wav or .txt files from a Resources folder beside the program, unlike
            // Unity, which loads assets built from the project's Resources folders.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path) + (typeof(T) == typeof(AudioClip) ? ".wav" : ".txt");
            if (!File.Exists(file)) return null;
            string name = Path.GetFileName(path);
            if (typeof(T) == typeof(AudioClip)) return AudioClip.FromWav(name, File.ReadAllBytes(file)) as T;
            if (typeof(T) == typeof(TextAsset)) return new TextAsset(File.ReadAllBytes(file)) { name = name } as T;
            // Any type other than AudioClip or TextAsset gives null in this stub, unlike Unity,
            // which loads other asset types too.
            return null;
        }
    }

    /// <summary>Plays a clip for its length, or round and round while looping, in unscaled time.</summary>
    public class AudioSource : Behaviour
    {
        float m_Time, m_PlayStartedAt, m_OneShotUntil = -1f;
        bool m_Playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        /// <summary>Plays the clip when the source wakes on an active object and each time it is enabled again.</summary>
        public bool playOnAwake { get; set; } = true;
        /// <summary>While looping, time wraps at the clip's length and the source keeps playing.</summary>
        public bool loop { get; set; }

        public override bool enabled
        {
            get => base.enabled;
            set
            {
                if (base.enabled == value) return;
                base.enabled = value;
                if (!m_Awoken) return;
                if (!value) Stop();
                else if (playOnAwake) Play();
            }
        }

        internal override void Wake()
        {
            if (enabled && playOnAwake) Play();
        }

        public float time
        {
            get
            {
                if (!m_Playing || clip == null) return m_Time;
                float played = m_Time + Time.unscaledTime - m_PlayStartedAt;
                return loop ? played % clip.length : Math.Min(clip.length, played);
            }
            set { m_Time = value; m_PlayStartedAt = Time.unscaledTime; }
        }

        public bool isPlaying => enabled && ((m_Playing && clip != null && (loop || time < clip.length)) || Time.unscaledTime < m_OneShotUntil);

        public void Play()
        {
            m_Playing = true;
            m_PlayStartedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
            m_OneShotUntil = -1f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip) m_OneShotUntil = Math.Max(m_OneShotUntil, Time.unscaledTime + clip.length);
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// Always true in this stub; Unity can return false when the pass should not be rendered.
        /// </summary>
        public bool SetPass(int pass) => true;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public class Texture2D : Object
    {
        readonly int m_Width;
        readonly Color[] m_Pixels, m_Applied;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Pixels = new Color[width * height];
            m_Applied = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) => m_Pixels[y * m_Width + x] = color;
        /// <summary>
        /// Sees only what the last Apply copied, unlike Unity, where GetPixel returns a SetPixel
        /// value at once. Coordinates out of range throw here, while Unity clamps or repeats them
        /// by the wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => m_Applied[y * m_Width + x];
        public void Apply() => Array.Copy(m_Pixels, m_Applied, m_Pixels.Length);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub; Unity reports the real size of the screen or window.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool enableEmission { get; set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    public class Animator : Behaviour
    {
        AnimatorStateInfo m_State;

        /// <summary>
        /// The layer index is ignored and normalizedTime stays where Play set it, unlike Unity,
        /// where each layer has its own state and the time advances as the animation runs.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => m_State;
        public void Play(int stateNameHash, int layer, float normalizedTime) =>
            m_State = new AnimatorStateInfo { fullPathHash = stateNameHash, normalizedTime = normalizedTime };
    }

    /// <summary>What was drawn, for the host to read.</summary>
    internal static class Drawing
    {
        internal static Color? s_Flash;
        internal static Vector3[] s_Quad;
        internal static Color s_QuadColor, s_GLColor;
        internal static List<Vector3> s_Vertices;
    }

    public static class GUI
    {
        /// <summary>Records the texture's colour as this frame's screen overlay.</summary>
        public static void DrawTexture(Rect position, Texture2D image) => Drawing.s_Flash = image.GetPixel(0, 0);
    }

    public static class GL
    {
        public const int QUADS = 7;

        /// <summary>
        /// These three do nothing in this stub; Unity keeps a matrix stack and switches to an
        /// orthographic projection.
        /// </summary>
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Color(Color c) => Drawing.s_GLColor = c;
        /// <summary>
        /// The mode is ignored, and the next End keeps only the vertices since this Begin, so each
        /// frame records just the last batch drawn.
        /// </summary>
        public static void Begin(int mode) => Drawing.s_Vertices = new List<Vector3>();
        public static void Vertex3(float x, float y, float z) => Drawing.s_Vertices.Add(new Vector3(x, y, z));

        public static void End()
        {
            Drawing.s_Quad = Drawing.s_Vertices.ToArray();
            Drawing.s_QuadColor = Drawing.s_GLColor;
        }
    }
}
