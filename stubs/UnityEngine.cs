/*
 * Stand-in for the Unity engine as the game runs it: objects with Unity's null for destroyed ones,
 * game objects and components, transforms, cameras, the math types, time, screen, textures, and a
 * small engine loop. AddComponent runs Awake and OnEnable, `enabled` runs OnEnable/OnDisable,
 * Destroy runs OnDestroy. One frame is Update on every enabled behaviour, then LateUpdate, then
 * beginCameraRendering for each enabled camera, then OnGUI once for each queued input event and
 * once for Repaint; time moves 1/60 s a frame.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Il2CppInterop.Runtime.Injection;
using Il2CppInterop.Runtime.InteropTypes;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Object : Il2CppObjectBase
    {
        internal bool Destroyed;

        public Object()
        {
        }

        public Object(IntPtr pointer) : base(pointer)
        {
        }

        public virtual string name { get; set; }
        public HideFlags hideFlags { get; set; }

        private static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.Destroyed;

        // Unity's null: a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!Alive(a) && !Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => Pointer.GetHashCode();

        /// <summary>
        /// Destruction happens at once, inside the call, running OnDisable and OnDestroy right
        /// away. In Unity, Object.Destroy waits until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!Alive(obj)) return;
            if (obj is GameObject go)
                foreach (var c in go.Components.ToArray()) Destroy(c);
            if (obj is Component component)
            {
                if (component is Behaviour b && b.enabled) EngineLoop.Call(b, "OnDisable");
                EngineLoop.Call(component, "OnDestroy");
                component.gameObject.Components.Remove(component);
                EngineLoop.Components.Remove(component);
            }
            obj.Destroyed = true;
        }

        /// <summary>
        /// Only components are searched here, so asking for a GameObject gives null. In Unity,
        /// FindFirstObjectByType can find game objects too.
        /// </summary>
        public static T FindFirstObjectByType<T>() where T : Object =>
            EngineLoop.Components.Find(c => c is T) as T;
    }

    public enum HideFlags
    {
        None = 0,
        HideAndDontSave = 61,
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public T AddComponent<T>() where T : Component
        {
            var type = typeof(T);
            if (!ClassInjector.IsKnown(type))
                throw new InvalidOperationException($"{type.FullName} is not registered in Il2Cpp.");
            var withPointer = type.GetConstructor(new[] { typeof(IntPtr) });
            var component = withPointer != null
                ? (T)withPointer.Invoke(new object[] { Il2CppObjectBase.NewPointer() })
                : (T)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Components.Add(component);
            EngineLoop.Components.Add(component);
            EngineLoop.Call(component, "Awake");
            if (component is Behaviour b && b.enabled) EngineLoop.Call(b, "OnEnable");
            return component;
        }

        public T GetComponent<T>() where T : Component => Components.Find(c => c is T) as T;
    }

    public class Component : Object
    {
        public Component()
        {
        }

        public Component(IntPtr pointer) : base(pointer)
        {
        }

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject?.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public sealed class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new(1f, 1f, 1f);

        public Vector3 forward => rotation * new Vector3(0f, 0f, 1f);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public Behaviour()
        {
        }

        public Behaviour(IntPtr pointer) : base(pointer)
        {
        }

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (!Destroyed && gameObject != null) EngineLoop.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public MonoBehaviour()
        {
        }

        public MonoBehaviour(IntPtr pointer) : base(pointer)
        {
        }

        public bool useGUILayout { get; set; } = true;
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public static int allCamerasCount =>
            EngineLoop.Components.FindAll(c => c is Camera camera && camera.enabled).Count;
    }

    public static class EngineLoop
    {
        internal static readonly List<Component> Components = new();
        private static readonly Queue<Event> Queued = new();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new();

        public static void Queue(Event e) => Queued.Enqueue(e);

        public static void RunFrame()
        {
            Keyboard.current.NextFrame();
            foreach (var b in Running()) Call(b, "Update");
            foreach (var b in Running()) Call(b, "LateUpdate");
            foreach (var b in Running())
                if (b is Camera camera) RenderPipelineManager.BeginCameraRendering(camera);

            var events = new List<Event>(Queued);
            Queued.Clear();
            events.Add(new Event { type = EventType.Repaint });
            foreach (var e in events)
            {
                Event.current = e;
                if (e.type == EventType.Repaint) GUI.Labels.Clear();
                foreach (var b in Running()) Call(b, "OnGUI");
            }
            Event.current = null;
            Time.Advance(1f / 60f);
        }

        private static List<Behaviour> Running() =>
            Components.FindAll(c => c is Behaviour b && b.enabled).ConvertAll(c => (Behaviour)c);

        // Calls a Unity message by name; an exception is logged and the frame goes on, as in Unity.
        internal static void Call(Component target, string message)
        {
            var key = (target.GetType(), message);
            if (!Methods.TryGetValue(key, out var method))
                Methods[key] = method = target.GetType().GetMethod(
                    message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method == null || (message != "OnDestroy" && target.Destroyed)) return;
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine($"[Error  :  Unity] {e.InnerException}");
            }
        }
    }

    public static class Time
    {
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Real time here is the simulated clock, which moves exactly 1/60 s per frame. In Unity,
        /// realtimeSinceStartup follows the wall clock.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;

        internal static void Advance(float seconds) => unscaledTime += seconds;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080 in this stub. In Unity, Screen.width and Screen.height
        /// give the actual window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new(0f, 0f);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator *(Vector3 v, float f) => new(v.x * f, v.y * f, v.z * f);
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new(0f, 0f, 0f, 1f);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var half = angle * 0.5f * Mathf.Deg2Rad;
            var s = (float)Math.Sin(half);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        // Rotates a vector: q * (v, 0) * conjugate(q).
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion(v.x, v.y, v.z, 0f) * new Quaternion(-q.x, -q.y, -q.z, q.w);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public bool Contains(Vector2 point) =>
            point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public enum TextureFormat
    {
        RGBA32 = 4,
    }

    // Nothing is drawn here, so a texture keeps no pixels.
    public sealed class Texture2D : Object
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
        }

        public void SetPixel(int x, int y, Color color)
        {
        }

        public void Apply()
        {
        }
    }

    public sealed class Font : Object
    {
    }
}
