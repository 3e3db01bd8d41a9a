// Stand-in for the Unity player loop: the host (example/ or a test) drives frames, levels and messages through this class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum Phase { Now, Update, EndOfFrame }

        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string LevelsPath = Path.Combine(AppContext.BaseDirectory, "levels");
        // Exceptions thrown by the game's messages and coroutines, logged and counted like the editor's console.
        public static int ExceptionCount;
        public static Action<float> PhysicsStep;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static int pendingLevel = -1;

        public static void Reset()
        {
            foreach (GameObject go in roots.ToList()) DestroyNow(go, false);
            roots.Clear(); behaviours.Clear(); destroyQueue.Clear();
            pendingLevel = -1;
            Time.Reset();
            Input.Reset();
            AudioListener.volume = 1f;
            Application.loadedLevel = 0;
            PlayerPrefs.Reload();
            Resources.Clear();
            ExceptionCount = 0;
        }

        public static void Start(int level)
        {
            Reset();
            BuildLevel(level);
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject go in roots.ToList()) Walk(go.transform, list);
            return list;
        }
        static void Walk(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform c in t.children.ToList()) Walk(c, list);
        }

        public static void Step(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            foreach (MonoBehaviour mb in Ordered()) if (!mb.started && Live(mb)) { mb.started = true; Send(mb, "Start"); }
            // Unity sends FixedUpdate on a fixed timestep, possibly several times in one frame.
            // Here no FixedUpdate message is sent, and PhysicsStep runs once per Step with that
            // frame's deltaTime.
            PhysicsStep?.Invoke(Time.deltaTime);
            Network.Poll();
            foreach (MonoBehaviour mb in Ordered()) if (mb.started && Live(mb)) Send(mb, "Update");
            RunCoroutines(Phase.Update);
            foreach (MonoBehaviour mb in Ordered()) if (mb.started && Live(mb)) Send(mb, "LateUpdate");
            RunCoroutines(Phase.EndOfFrame);
            FlushDestroys();
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                foreach (GameObject go in roots.ToList()) if (!go.keepOnLoad) DestroyNow(go);
                BuildLevel(level);
                foreach (MonoBehaviour mb in Ordered()) if (Live(mb)) Send(mb, "OnLevelWasLoaded", level);
            }
            Input.EndFrame();
        }

        public static void Quit()
        {
            foreach (MonoBehaviour mb in Ordered()) if (Live(mb)) Send(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        internal static void LoadLevel(int level) { pendingLevel = level; }

        static void BuildLevel(int level)
        {
            Application.loadedLevel = level;
            string file = Path.Combine(LevelsPath, "level" + level + ".json");
            if (!File.Exists(file)) { Debug.Log("No level " + level + " at " + file); return; }
            foreach (GameObject go in Loader.BuildLevel(File.ReadAllText(file))) Spawn(go);
            FlushDestroys(); // what the level's Awake destroyed goes before any Start
        }

        // Puts a built (asset) tree into the scene and wakes it.
        internal static void Spawn(GameObject root)
        {
            foreach (GameObject go in Tree(root)) { go.isAsset = false; go.registered = true; }
            Register(root);
            Activate(root);
        }
        internal static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject>();
            Walk(root.transform, list);
            return list;
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabledFlag && mb.go.activeInHierarchy; }

        static List<MonoBehaviour> Ordered()
        {
            return behaviours.OrderBy(b => ScriptOrder(b.GetType())).ToList();
        }

        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        /// <summary>
        /// Unity takes execution order from its project settings or the DefaultExecutionOrder
        /// attribute. Here it comes from an attribute whose type is named ScriptOrderAttribute,
        /// read from its first int field or else its first int property, and it stays 0 for types
        /// without one.
        /// </summary>
        static int ScriptOrder(Type t)
        {
            if (orders.TryGetValue(t, out int order)) return order;
            object attr = t.GetCustomAttributes(true).FirstOrDefault(a => a.GetType().Name == "ScriptOrderAttribute");
            if (attr != null)
            {
                var member = attr.GetType().GetFields().Cast<MemberInfo>().Concat(attr.GetType().GetProperties())
                    .FirstOrDefault(m => (m as FieldInfo)?.FieldType == typeof(int) || (m as PropertyInfo)?.PropertyType == typeof(int));
                if (member is FieldInfo f) order = (int)f.GetValue(attr);
                else if (member is PropertyInfo p) order = (int)p.GetValue(attr);
            }
            return orders[t] = order;
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.destroyed) continue;
                foreach (Coroutine co in mb.coroutines.ToList())
                {
                    if (co.Alive) co.Step(phase);
                    if (!co.Alive) mb.coroutines.Remove(co);
                }
            }
        }

        internal static void Register(GameObject go)
        {
            go.registered = true;
            if (go.transform.parent == null && !roots.Contains(go)) roots.Add(go);
        }
        internal static void Unroot(GameObject go) { roots.Remove(go); }

        // Called when a registered object becomes active in the hierarchy: Awake (once) and OnEnable, children too.
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) Activate(c);
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }
        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.go.activeInHierarchy) return;
            if (!behaviours.Contains(mb)) behaviours.Add(mb);
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabledFlag && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, "OnEnable");
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken && mb.enabledFlag && !mb.destroyed)
                {
                    Send(mb, "OnDisable");
                    mb.coroutines.Clear();
                }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        static void FlushDestroys()
        {
            foreach (var entry in destroyQueue.ToList())
            {
                if (entry.Value > Time.time) continue;
                destroyQueue.Remove(entry);
                if (entry.Key) DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj) { DestroyNow(obj, true); }
        static void DestroyNow(Object obj, bool messages)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (messages && go.activeInHierarchy) Deactivate(go);
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject, messages);
                foreach (Component c in go.components.ToList()) Remove(c, messages);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (messages && c is MonoBehaviour mb && mb.awoken && mb.enabledFlag && mb.go.activeInHierarchy) Send(mb, "OnDisable");
                Remove(c, messages);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void Remove(Component c, bool messages)
        {
            if (c is MonoBehaviour mb)
            {
                if (messages && mb.awoken) Send(mb, "OnDestroy");
                mb.coroutines.Clear();
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[key] = m;
        }

        // Sends a message by name, as Unity does: private methods too, an optional single argument.
        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null) return;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            try
            {
                object result = m.Invoke(mb, args);
                // Any message method that returns an IEnumerator is run as a coroutine, including
                // Awake and Update. Unity allows this for Start and some event messages, but
                // reports an error for Awake or Update.
                if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            ExceptionCount++;
            Console.Error.WriteLine("Exception: " + e);
        }
    }
}
