// Stand-in for the Unity engine: the player loop (frames, scene loads, messages, Invoke, coroutines, destruction)
// and the small host API of this stand-in's own (not Unity's) through which example/ and tests/ drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        internal class PendingInvoke
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
            internal float rate;
        }

        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        internal static bool building;
        private static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static int frame;
        private static int pendingLevel = -1;
        private static int pendingFrame;

        /// <summary>Where Debug.Log, print and OpenURL write their lines.</summary>
        public static TextWriter Output = Console.Out;

        /// <summary>Exceptions thrown by the scripts and failed messages, logged as the engine's console would.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static IEnumerable<GameObject> Objects { get { return live.ToArray(); } }

        public static void RegisterScene(int index, string name, Action build) { scenes[index] = (name, build); }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetDataPath(string dir) { Application.persistentDataPath = dir; }

        /// <summary>Ends whatever ran before (kept objects too), resets time and input, and loads scene 0.</summary>
        public static void Begin()
        {
            foreach (GameObject go in live.ToArray()) DestroyNow(go);
            destroyQueue.Clear();
            invokes.Clear();
            coroutines.Clear();
            ignoredLayers.Clear();
            Errors.Clear();
            frame = 0;
            pendingLevel = -1;
            Time.time = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0;
            Time.timeScale = 1;
            Time.deltaTime = FrameTime;
            Input.Reset();
            Load(0);
        }

        public static void Press(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.down = true;
        }

        public static void Drag(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }

        public static void Release()
        {
            Input.up = true;
        }

        public static void SetTouches(int count) { Input.touchCount = count; }

        public static void MarkAsset(GameObject prefab)
        {
            prefab.isAsset = true;
            live.Remove(prefab);
            foreach (Transform child in prefab.transform.children) MarkAsset(child.gameObject);
        }

        /// <summary>A physics contact between two objects, delivered to the behaviours of both.</summary>
        public static bool Contact(GameObject a, GameObject b, bool trigger)
        {
            Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
            if (!a.activeInHierarchy || !b.activeInHierarchy || ca == null || cb == null || !ca.enabled || !cb.enabled
                || ignoredLayers.Contains((Math.Min(a.layer, b.layer), Math.Max(a.layer, b.layer))))
                return false;
            // The caller's flag chooses the message and the colliders' isTrigger is not read,
            // whereas Unity sends trigger messages when either collider is a trigger. Only Enter
            // messages are sent here, never Stay or Exit.
            if (trigger)
            {
                Send(a, "OnTriggerEnter2D", cb);
                Send(b, "OnTriggerEnter2D", ca);
            }
            else
            {
                Send(a, "OnCollisionEnter2D", new Collision2D(cb));
                Send(b, "OnCollisionEnter2D", new Collision2D(ca));
            }
            return true;
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - FrameTime / 2; t += FrameTime) Step();
        }

        /// <summary>
        /// One frame: physics, Start then Update of the running behaviours, due invokes and coroutines, then the
        /// frame's destructions and a due scene load.
        /// </summary>
        public static void Step()
        {
            // Time advances by a fixed 1/60 s per frame, with deltaTime scaled by timeScale, and
            // realtimeSinceStartup also counts these frames instead of the wall clock that Unity
            // uses.
            frame++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Time.realtimeSinceStartup += FrameTime;

            var behaviours = new List<MonoBehaviour>();
            // Bodies move once per frame by the scaled frame time, before Start and Update. Unlike
            // Unity, there is no fixed physics timestep, and FixedUpdate and LateUpdate are never
            // called.
            foreach (GameObject go in live.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is Rigidbody2D body) body.Step(Time.deltaTime);
                        else if (c is MonoBehaviour mb) behaviours.Add(mb);
            foreach (MonoBehaviour mb in behaviours)
                if (mb.Running && !mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            foreach (MonoBehaviour mb in behaviours)
                if (mb.Running && mb.started) Call(mb, "Update");

            foreach (PendingInvoke invoke in invokes.ToArray())
                if (invoke.due <= Time.time + 1e-5f && invokes.Contains(invoke))
                {
                    if (invoke.owner.destroyed) { invokes.Remove(invoke); continue; }
                    if (invoke.rate < 0) invokes.Remove(invoke); else invoke.due += Math.Max(invoke.rate, 1e-4f);
                    if (!Call(invoke.owner, invoke.method)) Error("Trying to Invoke method: " + invoke.method + " couldn't be called.");
                }
            foreach (Coroutine c in coroutines.ToArray())
                if (c.resumeFrame <= frame && c.resumeTime <= Time.time + 1e-5f && coroutines.Contains(c)) Resume(c);

            Input.down = Input.up = false;
            FlushDestroyed();
            if (pendingLevel >= 0 && frame >= pendingFrame)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                Load(level);
            }
        }

        internal static void LoadLater(int level, bool async)
        {
            pendingLevel = level;
            pendingFrame = async ? frame + 1 : frame;
        }

        /// <summary>Replaces the scene: all but the kept objects go, the builder makes the new scene, then it wakes.</summary>
        private static void Load(int level)
        {
            foreach (GameObject go in live.ToArray())
                if (!go.transform.root.gameObject.kept) DestroyNow(go);
            Application.loadedLevel = level;
            Application.loadedLevelName = scenes[level].name;
            Time.timeSinceLevelLoad = 0;
            int first = live.Count;
            building = true;
            try { scenes[level].build(); } finally { building = false; }
            foreach (GameObject go in live.GetRange(first, live.Count - first))
                if (go.activeInHierarchy) go.Wake();
            FlushDestroyed();
        }

        private static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                Object target = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (target.destroyed) continue;
                if (target is GameObject go) DestroyNow(go);
                else if (target is Component c)
                {
                    if (c is MonoBehaviour mb) mb.Destroyed();
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.Destroyed();
                c.destroyed = true;
            }
            go.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            live.Remove(go);
            invokes.RemoveAll(i => i.owner.gameObject == go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        /// <summary>Runs the coroutine to its next yield and works out when it resumes.</summary>
        private static void Resume(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Exception(e);
                more = false;
            }
            if (!more || c.owner.destroyed)
            {
                coroutines.Remove(c);
                return;
            }
            c.resumeFrame = frame + 1;
            // Any yield other than WaitForSeconds, including a Coroutine or an AsyncOperation,
            // resumes at the next frame. Unity would instead wait for the nested coroutine to
            // finish or the operation to complete.
            c.resumeTime = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters) found = m;
            return methods[key] = found;
        }

        /// <summary>Calls a message on a behaviour when it has it; false when it has none.</summary>
        internal static bool Call(MonoBehaviour target, string name, object[] args = null)
        {
            MethodInfo m = Find(target.GetType(), name, args == null ? 0 : args.Length);
            if (m == null) return false;
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Exception(e.InnerException);
            }
            return true;
        }

        private static void Send(GameObject go, string message, object argument)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Call(mb, message, new[] { argument });
        }

        internal static void Exception(Exception e)
        {
            Error(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void Error(string message)
        {
            Errors.Add(message);
            Output.WriteLine(message);
        }
    }
}
