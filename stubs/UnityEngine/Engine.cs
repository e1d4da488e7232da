// Stand-in for the Unity player's runtime: the frame loop (Start, Update, Invoke, coroutines,
// LateUpdate, OnGUI, destruction), scene loading, Resources, Instantiate and message calls by name.
// The host program registers the scenes and resources and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double at;
            public float repeat;
            public bool cancelled;
        }

        class SceneLoad
        {
            public string scene;
            public bool additive;
            public AsyncOperation operation;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> awakeQueue = new List<MonoBehaviour>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<SceneLoad> loads = new List<SceneLoad>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<Object>> resourceBuilders = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static bool loading, buildingAsset;

        internal static double now;
        internal static float deltaTime;
        internal static int frameCount;
        internal static int loadedLevel = -1;

        public static event Action<float> Ticked;
        public static event Action Resetting;
        public static readonly List<string> Lines = new List<string>();
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested;

        public static void Log(string line)
        {
            Lines.Add(line);
            Console.WriteLine(line);
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!sceneBuilders.ContainsKey(name))
                sceneNames.Add(name);
            sceneBuilders[name] = build;
        }

        public static void RegisterResource(string path, Func<Object> build)
        {
            resourceBuilders[path] = build;
        }

        // Clears every object, timer and stand-in state; the registrations stay.
        public static void Reset()
        {
            foreach (GameObject go in objects)
                MarkDestroyed(go);
            objects.Clear();
            behaviours.Clear();
            awakeQueue.Clear();
            invocations.Clear();
            coroutines.Clear();
            destroys.Clear();
            loads.Clear();
            resources.Clear();
            Lines.Clear();
            Errors.Clear();
            now = 0;
            deltaTime = 0;
            frameCount = 0;
            loadedLevel = -1;
            QuitRequested = false;
            Input.keys.Clear();
            Input.nextKeys.Clear();
            Resetting?.Invoke();
        }

        public static void Run(float seconds, float step = 1f / 40f)
        {
            int frames = (int)Math.Round(seconds / step);
            for (int i = 0; i < frames && !QuitRequested; i++)
                Frame(step);
        }

        public static void Frame(float dt)
        {
            ProcessLoads();
            frameCount++;
            deltaTime = dt;
            now += dt;
            Input.keys.Clear();
            Input.keys.UnionWith(Input.nextKeys);
            Input.nextKeys.Clear();

            RunStarts();
            // No FixedUpdate is ever sent and the frame has no physics step, whereas Unity calls
            // FixedUpdate at a fixed timestep.
            Send("Update");
            RunInvokes();
            ResumeCoroutines(false);
            if (Ticked != null)
            {
                foreach (Action<float> tick in Ticked.GetInvocationList())
                    Guard(() => tick(dt));
            }
            // As in Unity, behaviours created during Update or a coroutine start before LateUpdate.
            RunStarts();
            Send("LateUpdate");
            // OnGUI is sent once per frame with no GUI event here, whereas Unity calls it several
            // times per frame, once for each event such as layout and repaint.
            Send("OnGUI");
            ResumeCoroutines(true);
            ProcessDestroys();
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.awoken && Runs(mb))
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        // Delivers a message to every active, enabled behaviour, as Unity's SendMessage does.
        public static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Runs(mb))
                    Call(mb, message, args);
            }
        }

        // Sends OnTriggerEnter both ways between two objects, as the physics would on contact.
        public static void Trigger(GameObject a, GameObject b)
        {
            // OnTriggerEnter goes to both sides whether or not either object has a collider, a
            // trigger flag or a rigidbody, and a missing collider is passed as null, whereas
            // Unity's physics raises it only when at least one collider is a trigger and a
            // rigidbody is involved.
            Collider colliderA = a.GetComponent<Collider>();
            Collider colliderB = b.GetComponent<Collider>();
            foreach (MonoBehaviour mb in a.GetComponents<MonoBehaviour>())
            {
                if (Runs(mb))
                    Call(mb, "OnTriggerEnter", colliderB);
            }
            foreach (MonoBehaviour mb in b.GetComponents<MonoBehaviour>())
            {
                if (Runs(mb))
                    Call(mb, "OnTriggerEnter", colliderA);
            }
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && Runs(mb))
                    Call(mb, message);
            }
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Errors.Add(e);
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Log("Exception: " + e.GetType().Name + ": " + e.Message + " " + where);
        }

        // Calls a method by name (public or not) with the arguments it takes; null when there is none.
        public static object Call(object target, string method, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), method, args.Length);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        public static MethodInfo FindMethod(Type type, string method, int argCount)
        {
            MethodInfo[] found;
            if (!methods.TryGetValue((type, method), out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null; t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(m => m.Name == method));
                found = list.ToArray();
                methods[(type, method)] = found;
            }
            return found.FirstOrDefault(m => m.GetParameters().Length == argCount)
                ?? found.FirstOrDefault(m => m.GetParameters().Length == 0);
        }

        internal static void Register(GameObject go)
        {
            if (buildingAsset)
                go.asset = true;
            else
                objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(go => !go.destroyed);
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        yield return c;
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.asset || !(c is MonoBehaviour mb))
                return;
            behaviours.Add(mb);
            Awaken(mb);
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (loading)
            {
                awakeQueue.Add(mb);
                return;
            }
            if (mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy)
                return;
            mb.awoken = true;
            // Only Awake is sent, and OnEnable and OnDisable are never called on activation,
            // deactivation or destruction, whereas Unity sends OnEnable after Awake and OnDisable
            // before OnDestroy.
            Call(mb, "Awake");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (go.asset || !nowActive)
                return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
                Awaken(mb);
        }

        // Instantiate: a deep copy of the object's tree; references inside the tree point at the copies.
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            }
            loading = wasLoading;
            if (!loading)
                FlushAwake();
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            if (source.transform is RectTransform)
                copy.AddComponent<RectTransform>();
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                    map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                // Every instance field not marked NonSerialized is copied, private ones included,
                // and any other class instance is shared by reference, whereas Unity's Instantiate
                // copies only serialized fields (public or SerializeField) and gives serializable
                // class fields their own copies.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsNotSerialized)
                        f.SetValue(to, MapValue(f.GetValue(from), map));
                }
            }
            if (from is Behaviour b)
                ((Behaviour)to).enabled = b.enabled;
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(MapValue(item, map));
                return copy;
            }
            if (value is Events.UnityEventBase unityEvent)
                return unityEvent.Copy();
            return value;
        }

        static void FlushAwake()
        {
            MonoBehaviour[] queued = awakeQueue.ToArray();
            awakeQueue.Clear();
            foreach (MonoBehaviour mb in queued)
                Awaken(mb);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null))
                destroys.Add(new KeyValuePair<Object, double>(obj, now + delay));
        }

        static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, double> d in destroys.ToArray())
            {
                if (d.Value <= now + 1e-9)
                {
                    destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform)
                    DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray())
                    DestroyComponent(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                DestroyComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken)
                Call(mb, "OnDestroy");
            c.destroyed = true;
            if (c is MonoBehaviour b)
                behaviours.Remove(b);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
                c.destroyed = true;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invocations.Add(new Invocation { target = target, method = method, at = now + delay, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            foreach (Invocation i in invocations.Where(i => i.target == (object)target && i.method == method))
                i.cancelled = true;
            invocations.RemoveAll(i => i.cancelled);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invocations.OrderBy(i => i.at).ToArray())
            {
                if (i.cancelled || i.at > now + 1e-9)
                    continue;
                if (i.target.destroyed)
                {
                    invocations.Remove(i);
                    continue;
                }
                if (i.repeat > 0)
                    i.at += i.repeat;
                else
                    invocations.Remove(i);
                Call(i.target, i.method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.steppedFrame = frameCount;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w)
                c.until = now + w.seconds;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.wait is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame || c.steppedFrame == frameCount)
                return false;
            if (c.wait is WaitForSeconds)
                return now + 1e-9 >= c.until;
            if (c.wait is AsyncOperation op)
                return op.isDone;
            if (c.wait is WWW www)
                return www.isDone;
            if (c.wait is Coroutine other)
                return other.done;
            return true;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                    continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
                else if (Ready(c, endOfFrame))
                {
                    Step(c);
                }
            }
        }

        internal static AsyncOperation LoadScene(string scene, bool additive)
        {
            // A scene that is not registered throws here, whereas Unity logs an error for a scene
            // missing from the build settings and does not load it.
            if (!sceneBuilders.ContainsKey(scene))
                throw new ArgumentException("Scene '" + scene + "' is not registered");
            SceneLoad load = new SceneLoad { scene = scene, additive = additive, operation = new AsyncOperation() };
            loads.Add(load);
            return load.operation;
        }

        internal static string SceneName(int index)
        {
            return sceneNames[index];
        }

        static void ProcessLoads()
        {
            while (loads.Count > 0)
            {
                SceneLoad load = loads[0];
                loads.RemoveAt(0);
                if (!load.additive)
                {
                    foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.kept).ToArray())
                        DestroyNow(go);
                    loadedLevel = sceneNames.IndexOf(load.scene);
                }
                loading = true;
                try
                {
                    sceneBuilders[load.scene]();
                }
                finally
                {
                    loading = false;
                }
                FlushAwake();
                load.operation.isDone = true;
                if (!load.additive)
                    SendToAll("OnLevelWasLoaded", loadedLevel);
            }
        }

        internal static Object LoadResource(string path)
        {
            Object found;
            if (resources.TryGetValue(path, out found))
                return found;
            Func<Object> build;
            if (!resourceBuilders.TryGetValue(path, out build))
                return null;
            bool wasBuilding = buildingAsset;
            buildingAsset = true;
            try
            {
                found = build();
            }
            finally
            {
                buildingAsset = wasBuilding;
            }
            resources[path] = found;
            return found;
        }
    }

    public sealed class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}
