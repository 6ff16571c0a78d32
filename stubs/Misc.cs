// Stand-in for Unity (UnityEngine): Time, Input, KeyCode, Debug, Animator, the renderers and Sprite,
// AudioSource, Screen and Application — only the members the scripts call, holding their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = 0.02f;
        internal static float time;
    }

    public enum KeyCode { Q, Escape }

    public static class Input
    {
        internal static readonly HashSet<string> buttonsDown = new HashSet<string>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key);
        /// <summary>
        /// An axis never set gives 0 here, while Unity throws for an axis name not defined in its
        /// input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name) => bools.GetValueOrDefault(name);

        /// <summary>
        /// string.GetHashCode can differ between runs in .NET, unlike Unity's stable StringToHash.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        private readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
    }

    public static class Screen
    {
        public static bool fullScreen;
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }

        internal static void ClearQuitting()
        {
            quitting = null;
        }
    }
}
