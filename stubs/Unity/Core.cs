// Stand-in for Unity (UnityEngine): the object model, the frame loop, coroutines and time, as src calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get => _name; set => _name = value; }
        public override string ToString() => name;
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            if (t <= 0f) Engine.destroyQueue.Add(obj);
            else Engine.Later(t, () => Engine.DestroyNow(obj));
        }
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keepOnLoad = true;
        }
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        /// <summary>
        /// The worldPositionStays argument is ignored: the copy always keeps the original's local
        /// position under the new parent, while Unity with true keeps the world position.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var copy = Engine.Clone(source, parent);
            if (original is GameObject) return copy as T;
            return copy.GetComponents<Component>()[Array.IndexOf(source.GetComponents<Component>(), original)] as T;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            // The rotation argument is ignored here, unlike Unity, which sets the copy's rotation
            // to it.
            var copy = Instantiate(original, parent);
            ((copy as GameObject) ?? (copy as Component).gameObject).transform.position = position;
            return copy;
        }
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _active = true;
        internal bool keepOnLoad;
        public string tag = "Untagged";
        public int layer;
        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            // Every object gets a RectTransform as its first component, where Unity gives a new
            // object a plain Transform.
            AddComponent(typeof(RectTransform));
            foreach (var t in components) AddComponent(t);
        }
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool was = activeInHierarchy;
            _active = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }
        public bool CompareTag(string t) => tag == t;
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || (type == typeof(RectTransform) && components.Count > 0)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type t) => components.FirstOrDefault(t.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public bool TryGetComponent<T>(out T c) => (c = GetComponent<T>()) != null;
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T c && c != null) return c;
            return default;
        }
        /// <summary>
        /// Only the object's own name is matched, while Unity also accepts a slash-separated path
        /// of parent and child names.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public Component GetComponent(Type t) => gameObject.GetComponent(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public bool TryGetComponent<T>(out T c) => gameObject.TryGetComponent(out c);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject.activeInHierarchy && this is MonoBehaviour m && m.awoken) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
        public void StopCoroutine(Coroutine c) { if (c != null) c.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Engine.coroutines) if (c.owner == this && c.stack.Contains(routine)) c.done = true; }
        /// <summary>
        /// This does nothing in this stub, while Unity stops the coroutines that were started with
        /// that method name.
        /// </summary>
        public void StopCoroutine(string methodName) { }
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == this) c.done = true; }
        public void Invoke(string methodName, float time) => Engine.Later(time, () => { if (this) Engine.Send(this, methodName); });
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.Later(time, () => { if (!this) return; Engine.Send(this, methodName); InvokeRepeating(methodName, repeatRate, repeatRate); });
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public Vector3 position
        {
            // Position only adds up the parents' local positions, while Unity also applies the
            // parents' rotation and scale.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }
        /// <summary>
        /// Rotation is the local rotation whatever the parents are, unlike Unity, which combines it
        /// with the parents' rotations.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }
        public Vector3 eulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        /// <summary>
        /// These axes are fixed and do not follow the object's rotation as they do in Unity.
        /// </summary>
        public Vector3 forward => Vector3.forward;
        public Vector3 up => Vector3.up;
        public Vector3 right => Vector3.right;
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            var world = position;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
            if (was != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, !was);
        }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }
        public void Rotate(Vector3 euler) => localRotation = Quaternion.Euler(eulerAngles + euler);
        /// <summary>
        /// The space argument is ignored, so rotations in world and local space behave the same
        /// here.
        /// </summary>
        public void Rotate(Vector3 euler, Space relativeTo) => Rotate(euler);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        /// <summary>
        /// The axis times the angle is added to the Euler angles, where Unity turns the object
        /// about that axis.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) => Rotate(axis * angle);
        /// <summary>
        /// Both LookAt overloads do nothing here, where Unity turns the transform toward the
        /// target.
        /// </summary>
        public void LookAt(Vector3 target) { }
        public void LookAt(Transform target) { }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        internal IEnumerable<Transform> SelfAndDescendants() => new[] { this }.Concat(children.ToList().SelectMany(c => c.SelfAndDescendants()));
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition, sizeDelta, anchorMin, anchorMax, offsetMin, offsetMax;
    }

    public class YieldInstruction { }
    public class CustomYieldInstruction : IEnumerator
    {
        public virtual bool keepWaiting => false;
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) => until = Time.realtimeSinceStartup + time;
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => predicate();
    }
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        public virtual float progress => isDone ? 1f : 0f;
        public int priority;
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waiting;
        float until;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        bool Blocked()
        {
            switch (waiting)
            {
                case WaitForSeconds _: return Time.time < until;
                case AsyncOperation op: return !op.isDone;
                case Coroutine c: return !c.done;
                // WaitForEndOfFrame, WaitForFixedUpdate, null and any other yielded value never
                // block, so the coroutine goes on at its next Step. Unity instead resumes them at
                // the end of the frame or after the physics step.
                default: return false;
            }
        }

        internal void Step()
        {
            if (done || !owner || !owner.gameObject.activeInHierarchy) { done = true; return; }
            if (Blocked()) return;
            waiting = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); break; } // as Unity: logged, and the coroutine ends
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator e) { stack.Push(e); continue; }
                waiting = y;
                if (y is WaitForSeconds w) until = Time.time + w.seconds;
                return;
            }
            done = true;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Each Tick advances these times by the fixed unscaled step of one thirtieth of a second.
        /// realtimeSinceStartup follows that step too, instead of the real clock as in Unity.
        /// </summary>
        public static float time, deltaTime = 1f / 30, unscaledTime, unscaledDeltaTime = 1f / 30, timeScale = 1f, fixedDeltaTime = 0.02f, realtimeSinceStartup;
        public static int frameCount;
    }

    /// <summary>The engine's part: the frame loop that hosts and tests drive.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(float at, Action act)> timers = new List<(float, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        /// <summary>Runs once per frame after the behaviours' Update (tweens and the like hook in here).</summary>
        public static event Action Frame;
        /// <summary>Real milliseconds each frame sleeps, so that network and HTTP replies can arrive.</summary>
        public static int FrameSleepMs = 2;

        public static IEnumerable<GameObject> Objects => objects.ToList();

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message by name (private ones too), as Unity does; an IEnumerator result runs as a coroutine.</summary>
        public static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = args.Length == 0 ? Method(c.GetType(), message)
                : c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == args.Length ? args : null);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour m && !m.awoken)
            {
                m.awoken = true;
                Send(m, "Awake");
                if (m.enabled && !m.destroyed) Send(m, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            foreach (var t in g.transform.SelfAndDescendants().ToList())
            {
                if (t != g.transform && !t.gameObject.activeSelf) continue;
                foreach (var c in t.gameObject.components.ToList())
                {
                    if (!(c is MonoBehaviour m)) continue;
                    if (nowActive) { if (!m.awoken) Wake(m); else if (m.enabled) Send(m, "OnEnable"); }
                    else if (m.awoken && m.enabled) Send(m, "OnDisable");
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                bool active = g.activeInHierarchy;
                foreach (var c in g.components.ToList()) Gone(c, active);
                g.transform.parent?.children.Remove(g.transform);
                objects.Remove(g);
                g.destroyed = true;
            }
            else if (obj is Component c && !(c is Transform))
            {
                Gone(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
        }

        static void Gone(Component c, bool active)
        {
            if (c is MonoBehaviour m && m.awoken)
            {
                if (active && m.enabled) Send(m, "OnDisable");
                Send(m, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static void Later(float seconds, Action act) => timers.Add((Time.time + seconds, act));

        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, map);
            // Every instance field from the component's own class down to MonoBehaviour is copied,
            // private and unserialized ones too, with references into the copied tree remapped,
            // while Unity copies only serialized fields. Behaviour's enabled flag lies outside
            // this range, so a disabled component comes back enabled, unlike in Unity.
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform))
                    for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            var v = f.GetValue(from);
                            f.SetValue(pair.Value, v is Object o && map.TryGetValue(o, out var mapped) ? mapped : v);
                        }
            copy.transform.SetParent(parent, false);
            // Local rotation is not copied, neither here nor in CloneTree, so every copy starts
            // unrotated, unlike in Unity.
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.name = source.name + "(Clone)";
            var wake = copy.activeInHierarchy;
            foreach (var t in copy.transform.SelfAndDescendants().Where(t => wake && t.gameObject.activeInHierarchy))
                foreach (var c in t.gameObject.components.ToList()) Wake(c);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name);
            g.SetActive(source.activeSelf);
            g.tag = source.tag;
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rs && g.transform is RectTransform rg) { rg.anchoredPosition = rs.anchoredPosition; rg.sizeDelta = rs.sizeDelta; }
            foreach (var c in source.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var child in source.transform.children.ToList())
                CloneTree(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        /// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, timers, Frame hooks, pending destroys.</summary>
        public static void Tick()
        {
            if (FrameSleepMs > 0) System.Threading.Thread.Sleep(FrameSleepMs);
            Time.frameCount++;
            Time.unscaledTime += Time.unscaledDeltaTime;
            Time.realtimeSinceStartup += Time.unscaledDeltaTime;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            var live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(m => m.enabled && m.awoken).ToList();
            foreach (var m in live.Where(m => !m.started)) { m.started = true; if (!m.destroyed) Send(m, "Start"); }
            // This loop never sends FixedUpdate, which Unity calls on its physics step.
            foreach (var m in live) if (!m.destroyed && m.isActiveAndEnabled) Send(m, "Update");
            foreach (var c in coroutines.ToList()) c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (var m in live) if (!m.destroyed && m.isActiveAndEnabled) Send(m, "LateUpdate");
            foreach (var t in timers.Where(t => t.at <= Time.time).ToList()) { timers.Remove(t); t.act(); }
            Frame?.Invoke();
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Tick(); }
        public static void RunSeconds(float seconds) { var end = Time.time + seconds; while (Time.time < end) Tick(); }
        /// <summary>
        /// Runs frames until the condition holds or the seconds run out, in game time and in real time both (a reply
        /// from the network takes real time); tells whether it held.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 10f)
        {
            var end = Time.unscaledTime + seconds;
            var realEnd = DateTime.Now.AddSeconds(seconds);
            while (!condition()) { if (Time.unscaledTime >= end && DateTime.Now >= realEnd) return false; Tick(); }
            return true;
        }

        /// <summary>Sends OnApplicationPause to every live behaviour.</summary>
        public static void Pause(bool paused)
        {
            foreach (var m in objects.ToList().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList()) Send(m, "OnApplicationPause", paused);
        }

        /// <summary>Destroys every object and clears the loop (a fresh scene, e.g. between tests).</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear(); coroutines.Clear(); timers.Clear(); destroyQueue.Clear();
            Time.time = Time.unscaledTime = Time.realtimeSinceStartup = 0; Time.frameCount = 0; Time.timeScale = 1;
        }
    }
}
