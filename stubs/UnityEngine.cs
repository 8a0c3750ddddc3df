// Stand-in for the Unity engine (UnityEngine core): a plain working engine with the members the
// plug-in calls. Objects and components with their lifecycle (Awake at AddComponent, Start before
// the first Update, FixedUpdate, Update, coroutines, LateUpdate, OnDestroy), deferred Destroy and
// "destroyed == null", a fixed-step clock, keyboard input, 2D colliders with overlap and ray
// queries, textures, sprites and audio sources that count what they play. Nothing is drawn.
// What a host needs to drive it: Engine.Step() runs one frame; Input.Press/Hold/Release.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// There is no Assert member here, so the numbers differ from Unity, where Error, Assert,
    /// Warning, Log and Exception are 0 to 4.
    /// </summary>
    public enum LogType { Error, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>Every Debug message and every exception a callback throws.</summary>
        public static event LogCallback logMessageReceived;
        internal static void Emit(string message, string stack, LogType type) => logMessageReceived?.Invoke(message, stack, type);
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Emit(message?.ToString(), "", LogType.Log);
        public static void LogWarning(object message) => Application.Emit(message?.ToString(), "", LogType.Warning);
        public static void LogException(Exception e) => Application.Emit(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
    }

    /// <summary>The frame loop: a fixed 60 frames a second.</summary>
    public static class Engine
    {
        /// <summary>
        /// Each frame here lasts exactly 1/60 s and runs FixedUpdate once; in Unity frame length
        /// varies and the fixed step defaults to 0.02 s.
        /// </summary>
        public const float FrameSeconds = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        /// <summary>Runs one frame: FixedUpdate, Start, Update, coroutines, LateUpdate, then the
        /// deferred destroys. Keys pressed for this frame are released after it.</summary>
        public static void Step()
        {
            Time.Advance(FrameSeconds);
            // No physics step runs here: nothing moves by physics and no OnCollision or OnTrigger
            // message is ever sent, as Unity's physics would do.
            Each("FixedUpdate");
            Each("Update");
            foreach (MonoBehaviour mb in Live<MonoBehaviour>()) mb.RunCoroutines();
            Each("LateUpdate");
            FlushDestroys();
            Input.EndFrame();
            InControl.InputManager.EndFrame();
        }

        static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is T t && !c.destroyed) yield return t;
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                if (!mb.started) { mb.started = true; mb.Send("Start"); }
                if (!mb.destroyed) mb.Send(message);
            }
        }

        internal static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] now = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in now) Object.DestroyNow(o);
            }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Debug.LogException(e);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; } = Engine.FrameSeconds;
        public static float unscaledTime => time;
        public static float unscaledDeltaTime => deltaTime;
        /// <summary>
        /// Fixed at 1/60 here, where Unity's default is 0.02 s; there is no timeScale, so unscaled
        /// and scaled time are always the same.
        /// </summary>
        public static float fixedDeltaTime => Engine.FrameSeconds;
        internal static void Advance(float dt) { time += dt; deltaTime = dt; }
    }

    public class Object
    {
        internal bool destroyed;
        string nameValue;

        /// <summary>A component's name is its GameObject's.</summary>
        public string name
        {
            get => this is Component c && c.gameObject != null ? c.gameObject.nameValue : nameValue;
            set { if (this is Component c && c.gameObject != null) c.gameObject.nameValue = value; else nameValue = value; }
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>Removes the object at the end of the frame.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { Timer.After(t, () => Destroy(obj)); return; }
            if (!Engine.pendingDestroy.Contains(obj)) Engine.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) DestroyNow(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                go.destroyed = true;
                go.transform.destroyed = true;
                go.transform.SetParent(null);
                Engine.objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); if (mb.awoken) mb.Send("OnDestroy"); }
            }
            else obj.destroyed = true;
        }

        /// <summary>
        /// Does nothing here; Unity moves the object to a scene that survives scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) found.Add(t);
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Only the name here; Unity adds the type in brackets, as in 'Floor
        /// (UnityEngine.GameObject)'.
        /// </summary>
        public override string ToString() => name;
    }

    /// <summary>Runs actions after a delay on the engine's clock (deferred destroys).</summary>
    internal class Timer : MonoBehaviour
    {
        internal static void After(float seconds, Action action)
        {
            GameObject go = new GameObject("Timer");
            go.AddComponent<Timer>().StartCoroutine(Run(go, seconds, action));
        }

        static IEnumerator Run(GameObject go, float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
            Destroy(go);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool activeSelfValue = true;
        public Transform transform { get; private set; }
        public int layer { get; set; }

        public GameObject() : this("GameObject") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && components.Contains(typeof(RectTransform));
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
            if (components != null)
                foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// No OnEnable or OnDisable is ever sent here, by this or by Behaviour.enabled; Unity sends
        /// both.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (!was && activeInHierarchy) AwakeAll(this);
        }

        static void AwakeAll(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.awoken) mb.DoAwake();
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) AwakeAll(child.gameObject);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            RequireComponent need = (RequireComponent)Attribute.GetCustomAttribute(type, typeof(RequireComponent));
            // Only a required RectTransform is honoured here; Unity adds any missing component
            // named in RequireComponent.
            if (need != null && need.m_Type0 == typeof(RectTransform) && !(transform is RectTransform)) UseRectTransform();
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.DoAwake();
            return c;
        }

        /// <summary>UI components live on a RectTransform: the plain one is swapped for it in place.</summary>
        void UseRectTransform()
        {
            Transform old = transform;
            RectTransform rt = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.gameObject = this;
            rt.SetParent(old.parent, false);
            old.SetParent(null, false);
            foreach (Transform child in old.children.ToArray()) child.SetParent(rt, false);
            components[components.IndexOf(old)] = rt;
            transform = rt;
        }

        public T GetComponent<T>() => transform.GetComponent<T>();
        public T[] GetComponents<T>() => transform.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            foreach (Component c in gameObject.components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in gameObject.components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.GetComponents<T>());
            foreach (Transform child in t.children) Collect(child, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal Coroutine waitFor;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal void DoAwake() { awoken = true; Send("Awake"); }

        /// <summary>Calls a Unity message (Awake, Update, ...) if the class declares one; an
        /// exception is logged and play goes on.</summary>
        internal void Send(string message)
        {
            Type type = GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = m;
            }
            if (m == null) return;
            try { m.Invoke(this, null); }
            catch (Exception e) { Engine.Report(e); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines) co.done = true;
            coroutines.Clear();
        }

        internal void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                // An inactive object's coroutines only pause here and resume once it is active
                // again; Unity stops them when the object is deactivated.
                if (destroyed || !gameObject.activeInHierarchy) return;
                if (co.done || Time.time < co.resumeAt - 1e-4f || (co.waitFor != null && !co.waitFor.done)) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        void Advance(Coroutine co)
        {
            co.waitFor = null;
            co.resumeAt = 0f;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); co.done = true; return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is WaitForSeconds w) { co.resumeAt = Time.time + w.seconds; return; }
                if (y is Coroutine other) { co.waitFor = other; return; }
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                return; // null and anything else: the next frame
            }
            co.done = true;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentValue; set => SetParent(value); }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            Quaternion worldRot = rotation;
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = world; rotation = worldRot; }
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return parent == null ? local : parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parent == null ? p : parent.InverseTransformPoint(p);
            Vector3 unrotated = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Div(unrotated.x, localScale.x), Div(unrotated.y, localScale.y), Div(unrotated.z, localScale.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f), anchoredPosition, sizeDelta, offsetMin, offsetMax;
    }

    // ── Input ────────────────────────────────────────────────────────────────────

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, LeftControl = 306, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4,
    }

    /// <summary>The keyboard. A host presses a key for one frame, or holds and releases it.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key) || tapped.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>Presses a key for the next frame only.</summary>
        public static void Press(KeyCode key) { down.Add(key); tapped.Add(key); }
        /// <summary>Holds a key down until Release.</summary>
        public static void Hold(KeyCode key) { if (held.Add(key)) down.Add(key); }
        public static void Release(KeyCode key) => held.Remove(key);

        internal static void EndFrame() { down.Clear(); tapped.Clear(); }
    }

    // ── Rendering, textures, audio (no pixels reach a screen) ───────────────────

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public enum TextureFormat { RGBA32 = 4 }
    public enum FilterMode { Bilinear = 1 }

    /// <summary>Knows its size; the pixels it is given are not kept, as nothing is drawn.</summary>
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public FilterMode filterMode { get; set; }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public void SetPixel(int x, int y, Color c) { }
        public void Apply() { }

        /// <summary>Reads a PNG's size from its header.</summary>
        public bool LoadImage(byte[] data)
        {
            byte[] sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
            // Only a PNG's size is read here and the pixels are dropped; Unity's LoadImage also
            // accepts JPG and decodes the image into the texture.
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(sig)) return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return width > 0 && height > 0;
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Returns an empty sprite that ignores every argument; Unity's sprite keeps the texture,
        /// rectangle, pivot and pixels per unit.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite();
    }

    /// <summary>A named clip; its samples are not kept, as nothing is heard.</summary>
    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name };

        public bool SetData(float[] samples, int offset) => true;
    }

    /// <summary>Counts what it plays: a host can read how many clips went out and at what volume.</summary>
    public class AudioSource : Behaviour
    {
        public static readonly List<(string clip, float volume)> Played = new List<(string, float)>();
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            // Only recorded; pitch, spatialBlend and playOnAwake have no effect here, unlike
            // Unity.
            if (clip != null) Played.Add((clip.name, volumeScale * volume));
        }
    }

    public enum RenderMode { ScreenSpaceOverlay }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first Camera found here, whatever its tag; Unity's Camera.main is the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
        /// <summary>
        /// Orthographic with size 20 by default here; a new Unity camera is perspective, with
        /// orthographicSize 5.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 20f;
    }

    // ── Physics ──────────────────────────────────────────────────────────────────

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string name) => Array.IndexOf(names, name);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        /// <summary>
        /// Any collider that is not a box has zero-size bounds at its position here, so queries
        /// treat it as a point; Unity uses the real shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    /// <summary>A box; its bounds follow the transform's position and scale (rotation is not applied).</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 center = transform.TransformPoint(offset);
                return new Bounds(center, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float fraction { get; set; }
    }

    /// <summary>Queries against the enabled colliders that exist, on active objects.</summary>
    public static class Physics2D
    {
        public const int AllLayers = ~0;

        static IEnumerable<Collider2D> Colliders(int mask)
        {
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && (mask & (1 << c.gameObject.layer)) != 0) yield return c;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = AllLayers)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Collider2D c in Colliders(layerMask))
                if (Vector2.Distance(c.bounds.ClosestPoint(point), point) <= radius) hits.Add(c);
            return hits.ToArray();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            // An endless ray stops after 10000 units here; Unity's has no such limit.
            if (float.IsInfinity(distance)) distance = 10000f;
            return LinecastAll(origin, origin + direction.normalized * distance, layerMask);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : default;
        }

        /// <summary>Every collider the segment meets, nearest first.</summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = AllLayers)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 d = end - start;
            float length = d.magnitude;
            foreach (Collider2D c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                if (!Slab(start, d, b, out float t, out Vector2 normal)) continue;
                hits.Add(new RaycastHit2D { collider = c, point = start + d * t, normal = normal, fraction = t });
            }
            hits.Sort((a, b) => a.fraction.CompareTo(b.fraction));
            return hits.ToArray();
        }

        static bool Slab(Vector2 s, Vector2 d, Bounds b, out float t, out Vector2 normal)
        {
            float tMin = 0f, tMax = 1f;
            normal = Vector2.zero;
            t = 0f;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? s.x : s.y, dir = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                if (Mathf.Abs(dir) < 1e-7f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                Vector2 n = axis == 0 ? Vector2.left : Vector2.down;
                if (t1 > t2) { (t1, t2) = (t2, t1); n = -n; }
                if (t1 > tMin) { tMin = t1; normal = n; }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            t = tMin;
            return true;
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public Vector3 ClosestPoint(Vector3 p)
            => new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
    }
}

// ── Math ─────────────────────────────────────────────────────────────────────────
namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 one => new Vector2(1f, 1f);
        public static Vector2 up => new Vector2(0f, 1f);
        public static Vector2 down => new Vector2(0f, -1f);
        public static Vector2 left => new Vector2(-1f, 0f);
        public static Vector2 right => new Vector2(1f, 0f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public float sqrMagnitude => x * x + y * y;
        public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? new Vector2(x / m, y / m) : zero; } }
        public void Normalize() { this = normalized; }

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
        public static float Angle(Vector2 from, Vector2 to)
        {
            float d = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            if (d < 1e-15f) return 0f;
            return (float)Math.Acos(Mathf.Clamp(Dot(from, to) / d, -1f, 1f)) * Mathf.Rad2Deg;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override bool Equals(object o) => o is Vector2 v && v.x == x && v.y == y;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2);
        public override string ToString() => "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ")";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 down => new Vector3(0f, -1f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public static Vector3 back => new Vector3(0f, 0f, -1f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public float sqrMagnitude => x * x + y * y + z * z;
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        /// <summary>Turns a toward b by at most maxRadians, and changes its length by at most maxMagnitude.</summary>
        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float from = current.magnitude, to = target.magnitude;
            if (from < 1e-6f || to < 1e-6f) return Vector3.Lerp(current, target, 1f);
            float angle = (float)Math.Acos(Mathf.Clamp(Dot(current / from, target / to), -1f, 1f));
            float step = Mathf.Min(1f, angle < 1e-6f ? 1f : maxRadiansDelta / angle);
            // The turn happens in the xy plane about z only, keeping current.z; Unity turns about
            // the true 3D axis between the vectors.
            Vector3 axis = Cross(current, target);
            float sign = axis.z >= 0f ? 1f : -1f;
            float turn = Mathf.Min(angle, maxRadiansDelta) * sign;
            float cos = (float)Math.Cos(turn), sin = (float)Math.Sin(turn);
            Vector3 dir = new Vector3(current.x * cos - current.y * sin, current.x * sin + current.y * cos, current.z) / from;
            if (step >= 1f) dir = target / to;
            float length = Mathf.MoveTowards(from, to, maxMagnitudeDelta);
            return dir * length;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && v.x == x && v.y == y && v.z == z;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
        public override string ToString() => "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ", " + z.ToString("0.00") + ")";
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    /// <summary>A rotation; 2D play only turns about z, but the product is the full one.</summary>
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion Euler(float x, float y, float z)
        {
            float cx = (float)Math.Cos(x * Mathf.Deg2Rad / 2), sx = (float)Math.Sin(x * Mathf.Deg2Rad / 2);
            float cy = (float)Math.Cos(y * Mathf.Deg2Rad / 2), sy = (float)Math.Sin(y * Mathf.Deg2Rad / 2);
            float cz = (float)Math.Cos(z * Mathf.Deg2Rad / 2), sz = (float)Math.Sin(z * Mathf.Deg2Rad / 2);
            // Unity's order: z, then x, then y.
            return AngleAxis(cy, sy, Vector3.up) * AngleAxis(cx, sx, Vector3.right) * AngleAxis(cz, sz, Vector3.forward);
        }

        static Quaternion AngleAxis(float c, float s, Vector3 axis) => new Quaternion(axis.x * s, axis.y * s, axis.z * s, c);

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color operator *(Color c, float d) => new Color(c.r * d, c.g * d, c.b * d, c.a * d);
        public override string ToString() => "RGBA(" + r.ToString("0.00") + ", " + g.ToString("0.00") + ", " + b.ToString("0.00") + ", " + a.ToString("0.00") + ")";
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color32(Color c)
            => new Color32((byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255), (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255),
                (byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255), (byte)Mathf.RoundToInt(Mathf.Clamp01(c.a) * 255));
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int i) => Math.Abs(i);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Exp(float f) => (float)Math.Exp(f);
        public static float Log(float f) => (float)Math.Log(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float MoveTowards(float current, float target, float maxDelta)
            => Math.Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
        public static float SmoothStep(float from, float to, float t) { t = Clamp01(t); t = -2f * t * t * t + 3f * t * t; return to * t + from * (1f - t); }
        public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Random
    {
        /// <summary>Seeded, so a session plays the same way each time.</summary>
        static readonly System.Random rng = new System.Random(12345);

        public static float value => (float)rng.NextDouble();
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r));
            }
        }
    }
}
