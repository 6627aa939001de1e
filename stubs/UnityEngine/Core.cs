// Stand-in for the Unity engine (UnityEngine): objects, components, the transform hierarchy, the
// messages Unity sends, coroutines, Instantiate and Destroy. Plain: nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objName = string.Empty;
        internal bool destroyed;
        public virtual string name { get { return objName; } set { objName = value; } }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : (o == null && IsNull(this));
        public override int GetHashCode() => base.GetHashCode();
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        /// <summary>Clones the whole tree; see Cloner.</summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component).gameObject;
            var map = Cloner.Clone(src);
            GameObject clone = (GameObject)map[src];
            clone.name = src.name + "(Clone)";
            Vector3 world = src.transform.position;
            clone.transform.SetParentSilently(parent);
            if (worldPositionStays) clone.transform.position = world;
            Engine.Activate(clone);
            return (T)map[original];
        }

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool selfActive = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject gets a RectTransform in this stub, whereas Unity gives a plain
            // GameObject an ordinary Transform, so the casts in Cloner succeed only because of
            // this.
            transform = new RectTransform();
            Attach(transform);
            Engine.roots.Add(this);
        }

        internal void Attach(Component c) { c.go = this; components.Add(c); }

        internal void SetActiveSilently(bool value) { selfActive = value; }
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => !destroyed && selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == selfActive) return;
            bool was = activeInHierarchy;
            selfActive = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in req.types)
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b && activeInHierarchy) Engine.Wake(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type t) => components.FirstOrDefault(t.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            found.AddRange(g.components.OfType<T>());
            foreach (var c in g.transform.children) Collect(c.gameObject, found, includeInactive);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;
        internal void SetEnabledSilently(bool value) { isEnabled = value; }
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled) return;
                isEnabled = value;
                if (!Engine.live || !gameObject.activeInHierarchy || !awoken) return;
                Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in Engine.coroutines.Where(c => c.owner == this && c.methodName == methodName)) c.stopped = true;
        }
        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines.Where(c => c.owner == this)) c.stopped = true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public Vector3 position
        {
            // World position is the sum of the local positions up the chain in this stub, so a
            // parent's scale and rotation are ignored, unlike Unity. For example, a child at local
            // (1,0,0) under a parent at (5,0,0) with scale 2 ends up at (6,0,0), not (7,0,0).
            get { return parentT == null ? localPosition : parentT.position + localPosition; }
            set { localPosition = parentT == null ? value : value - parentT.position; }
        }
        /// <summary>
        /// The rotation property here is just localRotation, so parent rotations are not combined
        /// as they are in Unity.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Min(index, parentT.children.Count), this);
        }
        /// <summary>
        /// This only subtracts the world position, ignoring rotation and scale, unlike Unity.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 p) => p - position;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            SetParentSilently(p);
            if (worldPositionStays) position = world;
            Engine.ActiveChanged(gameObject, was);
        }
        internal void SetParentSilently(Transform p)
        {
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this); else Engine.roots.Add(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// The rect is always centred on the origin here, which in Unity holds only for a pivot of
        /// (0.5, 0.5).
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool stopped, done;
        internal float resumeAt;
        internal int frameStarted;
    }

    /// <summary>
    /// The frame loop and the bookkeeping behind the classes above. The player builds the scene,
    /// calls Live to send Awake and OnEnable, then Frame once per frame.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Time.time advances by exactly this much each frame, whatever real time has passed.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        public static bool live { get; private set; }
        public static bool quitRequested { get; internal set; }

        /// <summary>Forgets every object and all state of the stand-ins, for a new scene.</summary>
        public static void Reset()
        {
            roots.Clear(); coroutines.Clear(); doomed.Clear(); nextFrame.Clear();
            live = false; quitRequested = false;
            Time.time = 0; Time.frameCount = 0;
            DG.Tweening.DOTween.tweens.Clear();
            Input.held.Clear(); Input.previous.Clear();
            PlayerPrefs.Reset();
        }

        public static IEnumerable<GameObject> Roots => roots.ToList();

        /// <summary>Objects in hierarchy order, depth first.</summary>
        public static IEnumerable<GameObject> All()
        {
            foreach (var r in roots.ToList())
                foreach (var g in Walk(r)) yield return g;
        }
        public static IEnumerable<GameObject> Walk(GameObject g) => Walk(g, false);

        /// <summary>A tree in hierarchy order; with onlyActive, without the inactive subtrees below g.</summary>
        static IEnumerable<GameObject> Walk(GameObject g, bool onlyActive)
        {
            yield return g;
            foreach (var c in g.transform.children.ToList())
                if (!onlyActive || c.gameObject.activeSelf)
                    foreach (var d in Walk(c.gameObject, onlyActive)) yield return d;
        }

        public static void Live()
        {
            live = true;
            foreach (var r in roots.ToList()) Activate(r);
        }

        internal static MethodInfo FindMethod(Type t, string name)
        {
            string key = t.FullName + ":" + name;
            if (methods.TryGetValue(key, out var m)) return m;
            for (var x = t; x != null && m == null; x = x.BaseType)
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name);
            return methods[key] = m;
        }

        internal static void Send(Behaviour b, string message, params object[] args)
        {
            var m = FindMethod(b.GetType(), message);
            if (m == null) return;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        public static void LogException(Exception e)
        {
            var at = (e.StackTrace ?? string.Empty).Split('\n').FirstOrDefault()?.Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + at);
        }

        internal static void Wake(Behaviour b)
        {
            if (!live) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        /// <summary>Awake and OnEnable for the behaviours of a tree that is now active.</summary>
        internal static void Activate(GameObject g)
        {
            if (!live || !g.activeInHierarchy) return;
            foreach (var o in Walk(g, true).ToList())
                foreach (var b in o.components.OfType<Behaviour>().ToList())
                    if (o.activeInHierarchy) Wake(b);
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (!live || was == now) return;
            if (now) { Activate(g); return; }
            foreach (var o in Walk(g, true).ToList())
                foreach (var b in o.components.OfType<Behaviour>())
                {
                    foreach (var c in coroutines.Where(c => c.owner == b)) c.stopped = true;
                    if (b.enabled && b.awoken) Send(b, "OnDisable");
                }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { LogException(e); c.done = true; return; }
            if (c.stopped) { c.done = true; return; }
            c.frameStarted = Time.frameCount;
            // Only WaitForSeconds delays a coroutine here. A yielded null, a nested Coroutine or
            // any other value resumes it on the next frame, whereas Unity waits for a yielded
            // Coroutine to finish.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds - 1e-4f : 0;
        }

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj != null) doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // OnDestroy is never sent in this stub, unlike Unity. A destroyed GameObject's
            // behaviours still get OnDisable through the SetActive(false) below, but a single
            // destroyed component is removed with no message at all.
            var g = obj as GameObject;
            if (g == null)
            {
                var comp = (Component)obj;
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                return;
            }
            if (g.activeInHierarchy) g.SetActive(false);
            g.transform.SetParentSilently(null);
            roots.Remove(g);
            foreach (var o in Walk(g).ToList())
            {
                o.destroyed = true;
                foreach (var c in o.components) c.destroyed = true;
            }
        }

        static List<Behaviour> Behaviours() =>
            roots.Where(g => g.activeSelf).ToList().SelectMany(g => Walk(g, true)).SelectMany(g => g.components.OfType<Behaviour>()).ToList();

        /// <summary>One frame: time, Start, Update, coroutines, tweens, the frame's Destroy calls.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += FrameTime;
            foreach (var a in nextFrame.ToList()) { nextFrame.Remove(a); a(); }
            foreach (var b in Behaviours())
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && !b.started) { b.started = true; Send(b, "Start"); }
            // Only Start and Update are sent in the frame loop, so LateUpdate and FixedUpdate
            // never run in this stub, unlike in Unity.
            foreach (var b in Behaviours())
                if (!b.destroyed && b.enabled && b.started && b.gameObject.activeInHierarchy) Send(b, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (c.stopped || c.done || c.frameStarted >= Time.frameCount || Time.time < c.resumeAt) continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.stopped || c.done);
            DG.Tweening.DOTween.Tick(FrameTime);
            foreach (var d in doomed.Where(d => d.Value <= Time.time + 1e-4f).ToList()) { doomed.Remove(d); DestroyNow(d.Key); }
            Input.previous.Clear();
            Input.previous.UnionWith(Input.held);
        }

        /// <summary>Sends OnApplicationPause to every behaviour.</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in All().SelectMany(g => g.components.OfType<Behaviour>()).ToList()) Send(b, "OnApplicationPause", paused);
        }
    }
}
