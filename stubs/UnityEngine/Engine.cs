// Stand-in for the engine's player: the player loop that the host drives frame by frame (fixed
// steps, physics, Update, coroutines, LateUpdate, rendering, OnGUI, end of frame), the engine's
// messages, Instantiate and Destroy. Not the engine; only the rules that the scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Renderer> renderers = new List<Renderer>();
        internal static readonly List<Animator> animators = new List<Animator>();
        private static readonly List<Camera> cameras = new List<Camera>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int loading;
        private static float fixedTime;

        /// <summary>Errors and exceptions the scripts logged, as the engine's console would show them.</summary>
        public static readonly List<string> errors = new List<string>();
        /// <summary>Set by Application.Quit.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>Destroys every object and clears the loop, for a fresh start in the same process.</summary>
        public static void Reset()
        {
            foreach (var g in objects.Where(o => !o.destroyed && o.transform.parent == null).ToList()) DestroyNow(g);
            foreach (var l in new IList[] { objects, behaviours, pendingStarts, coroutines, toDestroy, bodies, colliders, renderers, animators, cameras, errors, AudioSource.played }) l.Clear();
            Time.Reset();
            fixedTime = 0;
            quitRequested = false;
            Input.Reset();
            Physics2D.Reset();
            SceneManager.Reset();
            Application.targetFrameRate = -1;
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && !g.template);

        internal static void Register(GameObject g)
        {
            g.scene = SceneManager.sceneForNewObjects;
            objects.Add(g);
        }

        internal static void Track(Component c)
        {
            if (c.go.template) return;
            switch (c)
            {
                case MonoBehaviour mb: behaviours.Add(mb); break;
                case Rigidbody2D b: bodies.Add(b); break;
                case Collider2D col: colliders.Add(col); break;
                case Renderer r: renderers.Add(r); break;
                case Animator a: animators.Add(a); break;
                case Camera cam: cameras.Add(cam); break;
            }
        }

        internal static Camera renderersCamera() => cameras.FirstOrDefault(c => !c.destroyed && c.CompareTag("MainCamera") && c.enabledState && c.go.activeInHierarchy);

        private static void Untrack(Component c)
        {
            switch (c)
            {
                case MonoBehaviour mb: behaviours.Remove(mb); pendingStarts.Remove(mb); break;
                case Rigidbody2D b: bodies.Remove(b); break;
                case Collider2D col: colliders.Remove(col); break;
                case Renderer r: renderers.Remove(r); break;
                case Animator a: animators.Remove(a); break;
                case Camera cam: cameras.Remove(cam); break;
            }
        }

        internal static Type ConcreteFor(Type t) => t == typeof(Collider2D) ? typeof(BoxCollider2D) : t == typeof(Renderer) ? typeof(SpriteRenderer) : t;

        /// <summary>Marks a hierarchy as a template (a prefab): it gets no messages, is found by no search, and is copied by Instantiate.</summary>
        public static T MakeTemplate<T>(T obj) where T : Object
        {
            var root = obj is GameObject g ? g : ((Component)(Object)obj).gameObject;
            foreach (var o in Hierarchy(root))
            {
                o.template = true;
                objects.Remove(o);
                foreach (var c in o.components) Untrack(c);
            }
            return obj;
        }

        /// <summary>Builds objects without messages; on the outermost end the active ones wake as a loaded scene does.</summary>
        public static void BeginLoad() { loading++; }

        public static void EndLoad(IEnumerable<GameObject> roots)
        {
            loading--;
            if (loading == 0)
                foreach (var root in roots.ToList())
                    if (root.activeInHierarchy) Activate(root);
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToList())
                foreach (var g in Hierarchy(child.gameObject))
                    yield return g;
        }

        internal static List<GameObject> SceneRoots(Scene scene) =>
            objects.Where(g => !g.destroyed && !g.dontDestroy && g.scene == scene && g.transform.parent == null).ToList();

        #region Messages

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                     .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
                if (m != null) break;
            }
            methods[(type, name)] = m;
            return m;
        }

        internal static bool Send(MonoBehaviour b, string name, object arg = null)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        /// <summary>
        /// A message that no script on the object defines is skipped silently here. Unity's
        /// SendMessage by default logs an error that the message had no receiver.
        /// </summary>
        internal static void SendMessage(GameObject g, string name, object value)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) Send(mb, name, value);
        }

        private static void Broadcast(string name, bool requireStarted = true)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.enabledState && (b.started || !requireStarted) && b.go.activeInHierarchy && FindMethod(b.GetType(), name) != null)
                    Send(b, name);
        }

        /// <summary>Sends a message to every live active behaviour, as the engine does for application events.</summary>
        public static void SendToAll(string name, object arg = null)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.go.activeInHierarchy) Send(b, name, arg);
        }

        #endregion

        #region Activation

        internal static void OnComponentAdded(Component c)
        {
            if (loading > 0 || c.go.template || !(c is MonoBehaviour mb) || !c.go.activeInHierarchy) return;
            Wake(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabledState && !mb.onEnabledCalled && !mb.destroyed && mb.go.activeInHierarchy)
                CallOnEnable(mb);
        }

        private static void CallOnEnable(MonoBehaviour mb)
        {
            mb.onEnabledCalled = true;
            if (!mb.started) pendingStarts.Add(mb);
            Send(mb, "OnEnable");
        }

        internal static void Activate(GameObject root)
        {
            if (!root.activeInHierarchy) return;
            foreach (var c in root.components.ToList())
            {
                if (!root.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
            }
            foreach (var child in root.transform.children.ToList())
                if (child.gameObject.activeState) Activate(child.gameObject);
        }

        private static void Deactivated(GameObject root)
        {
            foreach (var g in Hierarchy(root).ToList())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    mb.StopAllCoroutines();
                    if (mb.onEnabledCalled)
                    {
                        mb.onEnabledCalled = false;
                        Send(mb, "OnDisable");
                    }
                }
        }

        internal static void SetActive(GameObject g, bool value)
        {
            if (g.activeState == value) return;
            bool was = g.activeInHierarchy;
            g.activeState = value;
            if (loading > 0 || g.template) return;
            bool now = g.activeInHierarchy;
            if (was && !now) Deactivated(g);
            else if (!was && now) Activate(g);
        }

        internal static void OnHierarchyChanged(GameObject g, bool was)
        {
            if (loading > 0 || g.template) return;
            bool now = g.activeInHierarchy;
            if (was && !now) Deactivated(g);
            else if (!was && now) Activate(g);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledState == value) return;
            b.enabledState = value;
            if (!(b is MonoBehaviour mb) || loading > 0 || mb.go.template || !mb.awoken || !mb.go.activeInHierarchy) return;
            if (value && !mb.onEnabledCalled) CallOnEnable(mb);
            else if (!value && mb.onEnabledCalled)
            {
                mb.onEnabledCalled = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            // Unity applies DontDestroyOnLoad only to root objects and warns for a child. This
            // stub instead walks up and marks the root above the target, carrying its whole
            // hierarchy along.
            var g = target is GameObject go ? go : ((Component)target).gameObject;
            while (g.transform.parent != null) g = g.transform.parent.gameObject;
            g.dontDestroy = true;
        }

        #endregion

        #region Instantiate and Destroy

        internal static Object Clone(Object original, Transform parent)
        {
            var srcRoot = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceComparer.instance);
            loading++;
            GameObject copy;
            try
            {
                copy = CopyHierarchy(srcRoot, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform))
                        CopyFields(src, pair.Value, map);
                copy.name = srcRoot.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
            }
            finally
            {
                loading--;
            }
            if (loading == 0) Activate(copy);
            return (Object)map[original];
        }

        private static GameObject CopyHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var dst = GameObject.CreateRaw(src.name, src.transform.GetType());
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.isStatic = src.isStatic;
            dst.activeState = src.activeState;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            if (src.transform is RectTransform rs) ((RectTransform)dst.transform).sizeDelta = rs.sizeDelta;
            foreach (var c in src.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = dst.AddRaw(c.GetType());
                }
            foreach (var child in src.transform.children)
            {
                var dchild = CopyHierarchy(child.gameObject, map);
                dchild.transform.SetParent(dst.transform, false);
            }
            return dst;
        }

        private static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(Behaviour) };

        private static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == typeof(Engine).Assembly) return true;
            if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) return false;
            var t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
            // Any struct, and any class marked serializable including Dictionary, is copied here.
            // Unity serialises only structs marked [Serializable] and never a Dictionary, so its
            // Instantiate leaves such fields out of the copy.
            return t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsClass && t.IsSerializable);
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (engineBases.Contains(t))
                {
                    if (t == typeof(Behaviour)) ((Behaviour)dst).enabledState = ((Behaviour)src).enabledState;
                    continue;
                }
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (Serialized(f))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        private static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            if (v is Object) return v;
            if (v is Delegate) return null;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                map[v] = nl;
                foreach (var item in list) nl.Add(CopyValue(item, map));
                return nl;
            }
            // The behaviour tree runtime serialises its tasks whether or not their classes are marked.
            if (!v.GetType().IsSerializable && !(v is BehaviorDesigner.Runtime.Tasks.Task)) return v;
            var copy = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(v.GetType());
            // Registering the copy before filling its fields keeps a plain object shared by two
            // fields as one shared copy, and stops cycles. Unity's serialisation without
            // SerializeReference copies such objects by value into separate instances.
            map[v] = copy;
            for (var t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsStatic)
                        f.SetValue(copy, typeof(Delegate).IsAssignableFrom(f.FieldType) ? null : CopyValue(f.GetValue(v), map));
            return copy;
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer instance = new ReferenceComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object o) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        /// <summary>Destroys now: OnDisable, then OnDestroy for what woke, as at the end of a frame.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                var all = Hierarchy(g).ToList();
                foreach (var o in all)
                    foreach (var mb in o.components.OfType<MonoBehaviour>().ToList())
                        if (mb.onEnabledCalled) { mb.onEnabledCalled = false; mb.StopAllCoroutines(); Send(mb, "OnDisable"); }
                foreach (var o in all)
                    foreach (var mb in o.components.OfType<MonoBehaviour>().ToList())
                        if (mb.awoken) Send(mb, "OnDestroy");
                foreach (var o in all)
                {
                    o.destroyed = true;
                    foreach (var c in o.components) { c.destroyed = true; Untrack(c); }
                    objects.Remove(o);
                }
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.onEnabledCalled) { mb.onEnabledCalled = false; Send(mb, "OnDisable"); }
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.go.components.Remove(c);
                Untrack(c);
            }
        }

        #endregion

        #region Coroutines

        internal static void AddCoroutine(Coroutine c) => coroutines.Add(c);

        internal static void StepCoroutine(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.Stop(); return; }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.Stop(); return; }
                if (c.done) return;
                if (!moved) { c.stack.Pop(); continue; }
                var current = top.Current;
                if (current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.Wait(current);
                return;
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed || !c.owner.go.activeInHierarchy) { if (!c.done) c.Stop(); continue; }
                if (c.Ready(endOfFrame)) StepCoroutine(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        #endregion

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            // A frame always lasts 1/targetFrameRate seconds, or 1/60 when none is set, whatever
            // real time has passed. Unity measures the actual time between frames.
            float dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.Advance(dt);
            SceneManager.ProcessPending();
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                RunStarts();
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            RunStarts();
            Broadcast("Update");
            StepCoroutines(false);
            foreach (var a in animators.ToArray()) a.Step(dt);
            RunStarts();
            Broadcast("LateUpdate");
            Renderer.RenderPass();
            GUI.BeginFrame();
            // OnGUI is called once per frame here. Unity calls it once per GUI event, at least for
            // layout and for repaint.
            Broadcast("OnGUI", false);
            GUI.EndFrame();
            StepCoroutines(true);
            // Objects passed to Destroy go only now, after LateUpdate, rendering and OnGUI. Unity
            // completes that destruction before rendering.
            foreach (var o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
            Input.EndFrame();
        }

        private static void RunStarts()
        {
            var pending = pendingStarts.ToArray();
            pendingStarts.Clear();
            foreach (var mb in pending)
            {
                if (mb.destroyed || mb.started) continue;
                if (!mb.enabledState || !mb.go.activeInHierarchy) continue;
                mb.started = true;
                Send(mb, "Start");
            }
        }

        internal static void DestroyScene(Scene scene)
        {
            foreach (var root in SceneRoots(scene)) DestroyNow(root);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string methodName;
        internal bool done;
        private object wait;
        private int yieldFrame;
        private float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
            Engine.AddCoroutine(this);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal void Wait(object instruction)
        {
            wait = instruction;
            yieldFrame = Time.frameCount;
            if (instruction is WaitForSeconds w) resumeTime = Time.time + w.seconds;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= yieldFrame) return false;
            switch (wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= resumeTime - 1e-5f;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>Simulated time: a frame lasts 1/Application.targetFrameRate seconds and a fixed step 0.02 s.</summary>
    public static class Time
    {
        private static float scaledTime, delta;
        internal static bool inFixedStep;
        public static float timeScale = 1f;
        /// <summary>
        /// Time.time gives the frame's time even inside a fixed step. Unity returns Time.fixedTime
        /// when it is read from FixedUpdate.
        /// </summary>
        public static float time => scaledTime;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : delta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            delta = dt * timeScale;
            scaledTime += delta;
        }
        internal static void Reset() { scaledTime = delta = unscaledTime = 0; frameCount = 0; timeScale = 1f; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);
        public static void LogError(object message)
        {
            Engine.errors.Add(message?.ToString());
            Console.Error.WriteLine("error: " + message);
        }
        public static void LogException(Exception e) => LogError(e?.ToString());
    }
}
