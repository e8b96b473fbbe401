// Stand-in for the Unity player loop and scene loading. The host registers a builder for each
// scene by name, loads one and runs frames: fixed steps (FixedUpdate, physics), Invoke, Update,
// coroutines, LateUpdate, tweens, OnWillRenderObject, then destroys and scene loads, as Unity does.
// Awake and OnEnable are held back while a scene is being built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingLoad;
        static float fixedAccumulator;
        internal static bool holdAwake;
        internal static string activeScene;
        internal static float levelLoadTime;

        // Exceptions thrown by the game's scripts; Unity logs them and goes on, and so does this.
        public static readonly List<Exception> exceptions = new List<Exception>();

        public static void RegisterScene(string name, Action build)
        {
            if (!builders.ContainsKey(name))
                sceneOrder.Add(name);
            builders[name] = build;
        }

        internal static void RequestLoad(string name) { pendingLoad = name; }

        // Loads a scene at once: destroys the old one and builds the new one.
        public static void LoadScene(string name)
        {
            pendingLoad = null;
            foreach (var go in objects.Where(g => g.transform.parent == null).ToArray())
                go.DestroyNow();
            destroys.Clear();
            DG.Tweening.DOTween.Clear();
            activeScene = name;
            levelLoadTime = Time.time;
            if (!builders.TryGetValue(name, out var build))
                throw new ArgumentException("Scene '" + name + "' is not registered");
            Build(build);
        }

        // Runs a builder with Awake and OnEnable held back, then wakes what it made.
        public static void Build(Action build)
        {
            int first = objects.Count;
            bool was = holdAwake;
            holdAwake = true;
            try
            {
                build();
            }
            finally
            {
                holdAwake = was;
            }
            if (!was)
                foreach (var go in objects.Skip(first).ToArray())
                    if (go.transform.parent == null && go.activeInHierarchy)
                        Activated(go);
        }

        // Takes an object out of the scene as a prefab: never woken or updated, only instantiated.
        public static GameObject MakePrefab(GameObject go)
        {
            go.asset = true;
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
                objects.Remove(t.gameObject);
            return go;
        }

        // Destroys every object and sets time and input back, for a fresh start.
        public static void Reset()
        {
            foreach (var go in objects.Where(g => g.transform.parent == null).ToArray())
                go.DestroyNow();
            objects.Clear();
            destroys.Clear();
            DG.Tweening.DOTween.Clear();
            pendingLoad = null;
            holdAwake = false;
            fixedAccumulator = 0f;
            Time.time = Time.unscaledTime = Time.fixedTime = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Array.Clear(Input.mouseButtons, 0, Input.mouseButtons.Length);
            Input.touches.Clear();
            Input.axes.Clear();
            exceptions.Clear();
            Application.isPlaying = true;
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += dt)
                Frame(dt);
        }

        public static void Frame(float dt = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            float scaled = dt * Time.timeScale;
            RunStarts();

            fixedAccumulator += scaled;
            // Fixed steps are taken until the accumulated scaled time is spent, with no upper
            // limit, so one long dt runs as many FixedUpdate and physics steps as fit in it; Unity
            // clamps each frame's time to Time.maximumDeltaTime, which caps how many fixed steps
            // one frame can run.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Time.time = Time.fixedTime;
                Each("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Resume(c => c.waiting is WaitForFixedUpdate);
            }
            Time.deltaTime = scaled;
            Time.time = Time.fixedTime + fixedAccumulator;

            RunStarts();
            RunInvokes();
            Each("Update");
            Resume(c => !(c.waiting is WaitForFixedUpdate) && !(c.waiting is WaitForEndOfFrame)
                && !(c.waiting is WaitForSeconds && Time.time < c.resumeAt) && !(c.waiting is Coroutine other && !other.done));
            Each("LateUpdate");
            DG.Tweening.DOTween.Update(scaled);

            // OnWillRenderObject goes once per frame to every active object with an enabled
            // renderer, with Camera.current set to Camera.main and nothing culled; Unity sends it
            // once for each camera that renders the object, only when the object is visible, with
            // Camera.current as that camera.
            Camera.current = Camera.main;
            foreach (var go in Live())
                if (go.GetComponents<Renderer>().Any(r => r.enabled))
                    foreach (var mb in go.GetComponents<MonoBehaviour>())
                        if (Wants(mb))
                            Call(mb, "OnWillRenderObject", null, false);
            Camera.current = null;

            Resume(c => c.waiting is WaitForEndOfFrame);
            // Objects whose destroy time has come are destroyed only here, after
            // OnWillRenderObject and the end-of-frame coroutines, so they still get both in the
            // frame they were destroyed; Unity destroys them after the Update loop, before
            // rendering.
            foreach (var d in destroys.Where(d => d.Value <= Time.time).ToArray())
            {
                destroys.Remove(d);
                d.Key.DestroyNow();
            }
            if (pendingLoad != null)
                LoadScene(pendingLoad);
        }

        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToArray(); }
        static IEnumerable<GameObject> Live() { return objects.Where(g => g.activeInHierarchy).ToArray(); }
        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Unregister(GameObject go) { objects.Remove(go); }
        internal static void ScheduleDestroy(Object obj, float t) { destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        static bool Wants(MonoBehaviour mb)
        {
            return Application.isPlaying || mb.GetType().IsDefined(typeof(ExecuteInEditMode), true);
        }

        static void Each(string message)
        {
            foreach (var go in Live())
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (mb.enabled && mb.started && go.activeInHierarchy && !mb.destroyed && Wants(mb))
                        Call(mb, message, null, false);
        }

        static void RunStarts()
        {
            foreach (var go in Live())
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (mb.enabled && mb.awoken && !mb.started && go.activeInHierarchy && Wants(mb))
                    {
                        mb.started = true;
                        Call(mb, "Start", null, false);
                    }
        }

        static void RunInvokes()
        {
            foreach (var go in Live())
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    foreach (var inv in mb.invokes.ToArray())
                    {
                        if (inv.Value[0] > Time.time || !mb.invokes.Contains(inv) || !go.activeInHierarchy)
                            continue;
                        if (inv.Value[1] > 0f)
                            inv.Value[0] += inv.Value[1];
                        else
                            mb.invokes.Remove(inv);
                        Call(mb, inv.Key, null, true);
                    }
        }

        // Lifecycle: Awake and OnEnable when a component becomes active, OnDisable and OnDestroy.
        internal static void ComponentAdded(Component c)
        {
            if (!holdAwake && c.gameObject.activeInHierarchy)
                Awaken(c);
        }

        static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour a && Wants(a))
                    Call(a, "Awake", null, true);
            }
            if (c is MonoBehaviour mb && mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy && Wants(mb))
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable", null, false);
            }
        }

        internal static void Activated(GameObject go)
        {
            if (holdAwake || !go.activeInHierarchy)
                return;
            foreach (var c in go.components.ToArray())
                if (!c.destroyed && go.activeInHierarchy)
                    Awaken(c);
            foreach (var child in go.transform.children.ToArray())
                Activated(child.gameObject);
        }

        internal static void Deactivating(GameObject go, bool already = false)
        {
            if (!already && !go.activeInHierarchy)
                return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.onEnableCalled)
                    {
                        mb.onEnableCalled = false;
                        Call(mb, "OnDisable", null, false);
                    }
                }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    Deactivating(child.gameObject, true);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || holdAwake || !b.gameObject.activeInHierarchy)
                return;
            if (mb.enabled)
                Awaken(mb);
            else if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable", null, false);
            }
        }

        internal static void Destroying(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed)
                return;
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable", null, false);
            }
            mb.StopAllCoroutines();
            mb.invokes.Clear();
            if (mb.awoken)
                Call(mb, "OnDestroy", null, true);
        }

        // Messages by name, as Unity sends them: any access, no parameter or the one given.
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            string key = type.FullName + ":" + name;
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                        .OrderBy(x => x.GetParameters().Length)
                        .FirstOrDefault();
                methods[key] = m;
            }
            return m;
        }

        internal static bool Call(Component target, string method, object arg, bool includeDisabled)
        {
            if (!(target is MonoBehaviour mb))
                return false;
            var m = FindMethod(mb.GetType(), method, arg);
            if (m == null)
                return false;
            try
            {
                var ps = m.GetParameters();
                object result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                if (result is IEnumerator routine)
                    StartRoutine(mb, routine, method);
            }
            catch (TargetInvocationException e)
            {
                exceptions.Add(e.InnerException);
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        // Coroutines: run at once to the first yield, then resumed by the frame.
        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = mb, routine = routine, methodName = name };
            if (routine == null)
                return co;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return co;
            }
            co.stack.Push(routine);
            mb.coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waiting = null;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    exceptions.Add(e);
                    Debug.LogException(e);
                    moved = false;
                    co.stack.Clear();
                }
                if (!moved)
                {
                    if (co.stack.Count > 0)
                        co.stack.Pop();
                    if (co.stack.Count == 0)
                        co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    if (nested is CustomYieldInstruction && !nested.MoveNext())
                        continue;
                    co.stack.Push(nested);
                    if (nested is CustomYieldInstruction)
                    {
                        co.waiting = null;
                        return;
                    }
                    continue;
                }
                co.waiting = y;
                if (y is WaitForSeconds w)
                    co.resumeAt = Time.time + w.seconds;
                return;
            }
            co.owner.coroutines.Remove(co);
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            var all = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).SelectMany(m => m.coroutines).ToArray();
            foreach (var co in all)
            {
                if (co.done)
                {
                    co.owner.coroutines.Remove(co);
                    continue;
                }
                if (co.stack.Count > 0 && co.stack.Peek() is CustomYieldInstruction wait)
                {
                    if (due(co) && !wait.keepWaiting)
                    {
                        co.stack.Pop();
                        Advance(co);
                    }
                    continue;
                }
                if (due(co))
                    Advance(co);
            }
        }
    }
}
