/*
 * Stand-in for Unity's IMGUI (GUI, GUIStyle, GUISkin, Event), the Input System's keyboard, the
 * scene manager and the render pipeline's camera event. GUI draws nothing: it keeps the labels of
 * the last Repaint pass so that the host can print them. A key press lasts one frame.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        Repaint = 7,
        Used = 12,
    }

    public sealed class Event
    {
        public static Event current { get; internal set; }

        public EventType type { get; set; }
        public int button { get; set; }
        public Vector2 mousePosition { get; set; }
        public int clickCount { get; set; }

        public void Use() => type = EventType.Used;
    }

    public enum FontStyle
    {
        Normal,
        Bold,
    }

    public enum TextAnchor
    {
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
    }

    public enum TextClipping
    {
        Overflow,
        Clip,
    }

    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; } = new();
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public TextClipping clipping { get; set; }
    }

    public sealed class GUISkin
    {
        public GUIStyle label { get; } = new() { font = new Font() };
    }

    public static class GUI
    {
        // The labels drawn by the last Repaint pass, in drawing order.
        public static readonly List<(Rect area, string text)> Labels = new();

        public static GUISkin skin { get; } = new();

        public static void Label(Rect position, string text, GUIStyle style)
        {
            if (Event.current?.type == EventType.Repaint) Labels.Add((position, text));
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
        }
    }
}

namespace UnityEngine.InputSystem
{
    public enum Key
    {
        None, Space, Enter, Tab, Escape, Backspace, Insert, Delete, Home, End, PageUp, PageDown,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    }

    public sealed class KeyControl
    {
        public bool wasPressedThisFrame { get; internal set; }
    }

    public sealed class Keyboard
    {
        private readonly Dictionary<Key, KeyControl> _keys = new();
        private readonly HashSet<Key> _pending = new();

        /// <summary>
        /// There is always a keyboard here. In the Input System, Keyboard.current is null when no
        /// keyboard is present.
        /// </summary>
        public static Keyboard current { get; } = new();

        public KeyControl this[Key key] => _keys.TryGetValue(key, out var k) ? k : (_keys[key] = new KeyControl());

        // The press shows as wasPressedThisFrame during the next frame only.
        public void Press(Key key) => _pending.Add(key);

        internal void NextFrame()
        {
            foreach (var key in new List<Key>(_keys.Keys)) this[key].wasPressedThisFrame = false;
            foreach (var key in _pending) this[key].wasPressedThisFrame = true;
            _pending.Clear();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<in T0, in T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// sceneLoaded fires at once, inside LoadScene, and no scene content is loaded. In Unity
        /// the load finishes in the next frame and only then raises the event.
        /// </summary>
        public static void LoadScene(string sceneName) =>
            sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
    }
}

namespace UnityEngine.Rendering
{
    public struct ScriptableRenderContext
    {
    }

    public static class RenderPipelineManager
    {
        public static event Il2CppSystem.Action<ScriptableRenderContext, Camera> beginCameraRendering;

        internal static void BeginCameraRendering(Camera camera) =>
            beginCameraRendering?.Invoke(default, camera);
    }
}
