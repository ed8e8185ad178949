// Stand-in for Unity's player loop: one Frame call from the host runs Start, FixedUpdate with a
// physics step, Update, coroutines, end-of-frame coroutines, destroys and scene loads. Lifecycle and
// message methods are found by reflection, as Unity does; an exception in a script is printed and
// the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loading;
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedAccumulator;
        static int pendingScene = -1;
        static AsyncOperation pendingOperation;
        internal static int activeScene;
        internal static bool endOfFrame;

        /// <summary>The host's scene builder: makes the objects of a build index.</summary>
        public static Action<int> SceneBuilder;

        /// <summary>Every live object in creation order, for the host's commands and clips.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Set by Application.Quit; the host stops reading commands.</summary>
        public static bool QuitRequested { get; set; }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        internal static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
                if (r is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        /// <summary>Sends a message to every enabled script of an active object, as SendMessage does.</summary>
        internal static void Send(GameObject go, string name, object value)
        {
            // Disabled scripts are skipped here, also for the collision and trigger messages that
            // Physics sends, which Unity delivers to disabled scripts too.
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (Live(mb)) Call(mb, name, value);
        }

        /// <summary>Awake once, then OnEnable, then a place in the Start queue.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (!Live(mb)) return;
            Call(mb, "OnEnable");
            if (!mb.started && !mb.queued)
            {
                mb.queued = true;
                startQueue.Add(mb);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
            foreach (Transform child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        static IEnumerable<GameObject> Subtree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Subtree(c.gameObject)));

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CloneTree(source, null, map);
            loading = wasLoading;
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields(pair.Key, pair.Value, map);
            Activate(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            map[source] = go;
            map[source.transform] = go.transform;
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActive(source.activeSelf);
            if (parent != null) go.transform.parent = parent;
            Transform s = source.transform, t = go.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            if (s is RectTransform sr) ((RectTransform)t).sizeDelta = sr.sizeDelta;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
                map[c] = go.AddComponent(c.GetType());
            foreach (Transform child in s.children) CloneTree(child.gameObject, t, map);
            return go;
        }

        /// <summary>
        /// Engine components copy all their fields; scripts copy what Unity serializes (public or
        /// [SerializeField]). References into the cloned hierarchy point at the clone.
        /// </summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsInitOnly) continue;
                    object v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
                    else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        Array na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++)
                            if (na.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) na.SetValue(me, i);
                        v = na;
                    }
                    // The value is assigned as it is, so a list or other object that is not a
                    // Unity Object is shared between original and clone, where Unity gives the
                    // clone its own copy of serialized data.
                    f.SetValue(to, v);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj is null) return;
            if (delay <= 0 && obj is GameObject go) go.dying = true;
            destroys.Add((obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // Removed scripts get no OnDisable or OnDestroy here, unlike Unity.
            if (obj is GameObject go)
            {
                foreach (GameObject g in Subtree(go))
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
                return;
            }
            object y = co.routine.Current;
            co.wait = y;
            co.frame = Time.frameCount;
            co.atEnd = endOfFrame;
            if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
            if (y is WaitForSecondsRealtime wr) co.until = Time.unscaledTime + wr.seconds;
            if (y is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested);
        }

        static bool Ready(Coroutine co, bool end)
        {
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return end && (co.frame < Time.frameCount || !co.atEnd);
                case WaitForSeconds _: return !end && Time.time >= co.until;
                case WaitForSecondsRealtime _: return !end && Time.unscaledTime >= co.until;
                case AsyncOperation op: return !end && op.isDone;
                case WWW www: return !end && www.isDone;
                case Coroutine inner: return !end && inner.done;
                default: return !end && co.frame < Time.frameCount;
            }
        }

        static void RunCoroutines(bool end)
        {
            endOfFrame = end;
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co, end)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
            endOfFrame = false;
        }

        static List<MonoBehaviour> Scripts() =>
            objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Broadcast(string name)
        {
            foreach (MonoBehaviour mb in Scripts())
                if (mb.started && Live(mb) && !mb.gameObject.dying && FindMethod(mb.GetType(), name) != null) Call(mb, name);
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                List<MonoBehaviour> batch = startQueue.ToList();
                startQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.queued = false;
                    if (mb.started || !Live(mb)) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        /// <summary>One frame of the player loop; dt is the real time that the frame stands for.</summary>
        public static void Frame(float dt = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.unscaledTime += dt;
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            // As many fixed steps run as the accumulated time holds, with no cap like Unity's
            // Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.timeScale > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                float keep = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.deltaTime = keep;
                RunStarts();
            }
            Time.time += Time.deltaTime;
            // No LateUpdate is ever called here, unlike Unity, which calls it after Update and the
            // frame's coroutines.
            Broadcast("Update");
            RunCoroutines(false);
            RunStarts();
            RunCoroutines(true);
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
            if (pendingScene >= 0) LoadScene(pendingScene);
        }

        internal static AsyncOperation RequestScene(int index)
        {
            pendingScene = index;
            return pendingOperation = new AsyncOperation();
        }

        /// <summary>Destroys what DontDestroyOnLoad does not keep and builds the new scene.</summary>
        public static void LoadScene(int index)
        {
            pendingScene = -1;
            foreach (GameObject go in objects.Where(o => o.transform.parent is null && !o.keepOnLoad).ToList()) DestroyNow(go);
            destroys.RemoveAll(d => d.obj.destroyed);
            startQueue.Clear();
            coroutines.RemoveAll(c => c.owner.destroyed);
            Physics.Clear();
            activeScene = index;
            int first = objects.Count;
            loading = true;
            try { SceneBuilder?.Invoke(index); }
            finally { loading = false; }
            foreach (GameObject go in objects.Skip(first).Where(o => o.transform.parent is null).ToList()) Activate(go);
            if (pendingOperation != null) pendingOperation.isDone = true;
            pendingOperation = null;
        }

        /// <summary>Every PlayerPrefs key and value, for the host's prefs command.</summary>
        public static IEnumerable<KeyValuePair<string, object>> Prefs() => PlayerPrefs.All();
    }

    public class YieldInstruction { }
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal bool atEnd, done;
        internal float until;
    }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }
}
