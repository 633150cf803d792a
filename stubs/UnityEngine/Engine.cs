// Stand-in for the Unity engine: the player loop (frames, scenes, engine messages, coroutines, destruction); not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public Coroutine handle = new Coroutine();
            public int steppedFrame;
        }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Component> s_Components = new List<Component>();
        static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<Routine> s_Routines = new List<Routine>();
        static readonly List<MonoBehaviour> s_Pending = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int s_Defer, s_PendingLevel = -1;
        static bool s_InFrame, s_QuitRequested;
        internal static bool s_QuitCancelled;
        internal static int s_LoadedLevel = -1, s_FrameCount;

        public static bool HasQuit { get; private set; }

        /// <summary>
        /// Not Unity's: scenes are numbered in the order they are registered, so the first one
        /// registered is level 0. If a build action throws during a load, the exception is logged
        /// and the load goes on.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static int SceneIndex(string name)
        {
            for (int i = 0; i < s_Scenes.Count; i++)
                if (s_Scenes[i].Key == name) return i;
            return -1;
        }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= s_Scenes.Count)
            {
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (s_InFrame) s_PendingLevel = index;
            else LoadNow(index);
        }

        static void LoadNow(int index)
        {
            List<GameObject> unloaded = new List<GameObject>();
            foreach (GameObject go in s_Objects)
                if (!go.m_Destroyed && !go.transform.root.gameObject.m_Kept) unloaded.Add(go);
            DestroyAll(unloaded);
            s_LoadedLevel = index;
            BeginDefer();
            try { s_Scenes[index].Value(); }
            catch (Exception e) { LogException(e); }
            EndDefer();
            foreach (Component c in s_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed && mb.m_Awake && mb.gameObject.m_Active)
                    Call(mb, "OnLevelWasLoaded", index);
            }
        }

        internal static void RequestQuit()
        {
            if (s_InFrame) s_QuitRequested = true;
            else DoQuit();
        }

        static void DoQuit()
        {
            s_QuitCancelled = false;
            foreach (Component c in s_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed && mb.m_Awake && mb.gameObject.m_Active) Call(mb, "OnApplicationQuit");
            }
            if (!s_QuitCancelled) HasQuit = true;
        }

        /// <summary>
        /// Not Unity's: the host calls this once for each frame. A level load or a quit asked for
        /// during the frame waits until all of the frame's steps have run, and happens before
        /// Input.EndFrame.
        /// </summary>
        public static void Frame()
        {
            s_InFrame = true;
            try
            {
                Hook(Input.BeginFrame);
                RunStarts();
                Hook(Physics.Step);
                Broadcast("Update");
                Resume(false);
                Broadcast("LateUpdate");
                Hook(Render);
                Hook(GUI.RunFrame);
                Resume(true);
                // Destroyed objects are only removed here, after rendering, GUI and end-of-frame
                // coroutines, so OnPreRender and GUI code still see what Update destroyed. Unity
                // removes them after the Update loop, before rendering.
                ProcessDestroyQueue();
                s_FrameCount++;
                Time.s_Time += Time.deltaTime;
            }
            finally
            {
                s_InFrame = false;
            }
            if (s_PendingLevel >= 0)
            {
                int level = s_PendingLevel;
                s_PendingLevel = -1;
                LoadNow(level);
            }
            if (s_QuitRequested)
            {
                s_QuitRequested = false;
                DoQuit();
            }
            Hook(Input.EndFrame);
        }

        /// <summary>Nothing is drawn, but each enabled camera's object is told just before and after its camera renders.</summary>
        static void Render()
        {
            foreach (Object o in FindAll(typeof(Camera)))
            {
                Camera cam = (Camera)o;
                if (!cam.enabled) continue;
                Send(cam.gameObject, "OnPreRender", null);
                Send(cam.gameObject, "OnPostRender", null);
            }
        }

        static void Hook(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        /// <summary>
        /// Not Unity's: sends OnApplicationQuit to every awake, undestroyed behaviour, even those
        /// on inactive objects. It then destroys every object, kept ones included, and clears all
        /// engine state, so registered scenes must be added again before the next run.
        /// </summary>
        public static void Reset()
        {
            foreach (Component c in s_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed && mb.m_Awake) Call(mb, "OnApplicationQuit");
            }
            DestroyAll(new List<GameObject>(s_Objects));
            s_Objects.Clear();
            s_Components.Clear();
            s_Scenes.Clear();
            s_DestroyQueue.Clear();
            s_Routines.Clear();
            s_Pending.Clear();
            s_Defer = 0;
            s_PendingLevel = -1;
            s_QuitRequested = false;
            HasQuit = false;
            s_LoadedLevel = -1;
            s_FrameCount = 0;
            Time.s_Time = 0f;
            Screen.Reset();
            QualitySettings.currentLevel = QualityLevel.Good;
            RenderSettings.fog = false;
            Input.Reset();
            Physics.Reset();
            GUI.Reset();
        }

        /// <summary>Every object of the scene that is not destroyed (prefabs are assets, not in the scene).</summary>
        public static List<GameObject> LiveObjects()
        {
            List<GameObject> live = new List<GameObject>();
            foreach (GameObject go in s_Objects)
                if (!go.m_Destroyed && !go.m_Prefab) live.Add(go);
            return live;
        }

        /// <summary>Not Unity's: makes an object and its children a prefab, an asset rather than a part of the
        /// scene. It gets no messages and is not found, and its copies come out as it is (active, if it is).</summary>
        public static void Prefab(GameObject go)
        {
            go.m_Prefab = true;
            foreach (Transform child in go.transform.Children()) Prefab(child.gameObject);
        }

        /// <summary>
        /// Not Unity's: lists the awake, enabled, active, non-prefab behaviours that have a method
        /// of that name. Because Resolve falls back to a method with at most one parameter, a
        /// one-parameter method also counts.
        /// </summary>
        public static List<MonoBehaviour> Behaviours(string message)
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (Component c in s_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && IsLive(mb) && Resolve(mb.GetType(), message, 0) != null) found.Add(mb);
            }
            return found;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in LiveObjects())
                    if (go.m_Active) yield return go;
                yield break;
            }
            foreach (Component c in s_Components.ToArray())
                if (!c.m_Destroyed && c.gameObject.m_Active && !c.gameObject.m_Prefab && type.IsInstanceOfType(c)) yield return c;
        }

        static bool IsLive(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_Awake && mb.m_Enabled && mb.gameObject.m_Active && !mb.gameObject.m_Destroyed && !mb.gameObject.m_Prefab;
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static void Register(Component c)
        {
            s_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            if (s_Defer > 0) s_Pending.Add(mb);
            else if (c.gameObject.m_Active && !c.gameObject.m_Prefab) Awaken(mb);
        }

        internal static void BeginDefer()
        {
            s_Defer++;
        }

        internal static void EndDefer()
        {
            if (--s_Defer > 0) return;
            MonoBehaviour[] pending = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (MonoBehaviour mb in pending)
                if (!mb.m_Destroyed && mb.gameObject.m_Active && !mb.gameObject.m_Prefab) Awaken(mb);
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (mb.m_Awake) return;
            mb.m_Awake = true;
            Call(mb, "Awake");
            if (!mb.m_Destroyed && mb.m_Enabled && mb.gameObject.m_Active && !mb.m_Live)
            {
                mb.m_Live = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go)
        {
            if (go.m_Prefab) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                if (go.m_Active)
                {
                    if (!mb.m_Awake)
                    {
                        if (!s_Pending.Contains(mb)) Awaken(mb);
                    }
                    else if (mb.m_Enabled && !mb.m_Live)
                    {
                        mb.m_Live = true;
                        Call(mb, "OnEnable");
                    }
                }
                else
                {
                    if (mb.m_Live)
                    {
                        mb.m_Live = false;
                        Call(mb, "OnDisable");
                    }
                    StopCoroutines(mb);
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.m_Awake || mb.m_Destroyed || !mb.gameObject.m_Active || mb.gameObject.m_Prefab) return;
            if (mb.m_Enabled && !mb.m_Live)
            {
                mb.m_Live = true;
                Call(mb, "OnEnable");
            }
            else if (!mb.m_Enabled && mb.m_Live)
            {
                mb.m_Live = false;
                Call(mb, "OnDisable");
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (Component c in s_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Started || !IsLive(mb)) continue;
                    mb.m_Started = true;
                    any = true;
                    Call(mb, "Start");
                }
                if (!any) break;
            }
        }

        static void Broadcast(string message)
        {
            foreach (Component c in s_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_Started && IsLive(mb)) Call(mb, message);
            }
        }

        internal static bool Send(GameObject go, string message, object arg)
        {
            bool found = false;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed) found |= Call(c, message, arg);
            return found;
        }

        /// <summary>
        /// Not Unity's: a null object is ignored. Otherwise the message goes to each undestroyed
        /// behaviour on that object only, not to its children, even if the behaviour is disabled.
        /// </summary>
        public static void SendToObject(GameObject go, string message, object arg)
        {
            if (go != null) Send(go, message, arg);
        }

        static MethodInfo Resolve(Type type, string name, int argc)
        {
            (Type, string, int) key = (type, name, argc);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            MethodInfo fallback = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argc && found == null) found = m;
                    else if (n <= 1 && fallback == null) fallback = m;
                }
                if (found != null) break;
            }
            found = found ?? fallback;
            s_Methods[key] = found;
            return found;
        }

        /// <summary>
        /// Not Unity's: a method whose parameter count differs is still used if it takes at most
        /// one parameter. For example, Call(mb, "OnLevelWasLoaded") with no argument reaches an int
        /// parameter as 0. Exceptions thrown by the method are logged, and Call still returns true.
        /// </summary>
        public static bool Call(Component target, string message, params object[] args)
        {
            if (args == null) args = new object[] { null };
            MethodInfo m = Resolve(target.GetType(), message, args.Length);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] pass = null;
            if (ps.Length == 1)
            {
                object a = args.Length > 0 ? args[0] : null;
                if (a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
                pass = new object[] { a };
            }
            try { m.Invoke(target, pass); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { LogException(e); }
            return true;
        }

        internal static void LogException(Exception e)
        {
            Console.Error.WriteLine(e.ToString());
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine();
            r.owner = owner;
            r.stack.Push(routine);
            Step(r);
            if (!r.handle.m_Done) s_Routines.Add(r);
            return r.handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in s_Routines)
                if (r.owner == (object)owner) r.handle.m_Done = true;
        }

        static void Step(Routine r)
        {
            r.steppedFrame = s_FrameCount;
            while (true)
            {
                IEnumerator top = r.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    LogException(e);
                    r.handle.m_Done = true;
                    return;
                }
                if (!moved)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0)
                    {
                        r.handle.m_Done = true;
                        return;
                    }
                    continue;
                }
                if (top.Current is IEnumerator)
                {
                    r.stack.Push((IEnumerator)top.Current);
                    continue;
                }
                r.wait = top.Current;
                return;
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine r in s_Routines.ToArray())
            {
                if (r.handle.m_Done) continue;
                if (r.owner.m_Destroyed || r.owner.gameObject.m_Destroyed || !r.owner.gameObject.m_Active)
                {
                    r.handle.m_Done = true;
                    continue;
                }
                bool eof = r.wait is WaitForEndOfFrame;
                if (eof != endOfFrame) continue;
                if (!eof && r.steppedFrame == s_FrameCount) continue;
                if (r.wait is WWW && !((WWW)r.wait).isDone) continue;
                if (r.wait is Coroutine && !((Coroutine)r.wait).m_Done) continue;
                Step(r);
            }
            s_Routines.RemoveAll(delegate(Routine r) { return r.handle.m_Done; });
        }

        internal static void QueueDestroy(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed || s_DestroyQueue.Contains(obj)) return;
            s_DestroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue()
        {
            for (int pass = 0; pass < 8 && s_DestroyQueue.Count > 0; pass++)
            {
                Object[] queue = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in queue) DestroyNow(o);
            }
        }

        static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyAll(new List<GameObject> { go });
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
                    return;
                }
                Retire(new List<Component> { comp });
                comp.gameObject.m_Components.Remove(comp);
                return;
            }
            obj.m_Destroyed = true;
        }

        /// <summary>Destroys the objects and their children together: every OnDisable, then every OnDestroy
        /// (so a component still sees its siblings there), then they are gone.</summary>
        static void DestroyAll(List<GameObject> roots)
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots) Collect(root, all);
            List<Component> components = new List<Component>();
            foreach (GameObject go in all) components.AddRange(go.m_Components);
            Retire(components);
            foreach (GameObject go in all)
            {
                go.m_Destroyed = true;
                Transform t = go.transform;
                if (t.m_Parent != null && !t.m_Parent.m_Destroyed) t.m_Parent.m_Children.Remove(t);
            }
            s_Objects.RemoveAll(delegate(GameObject go) { return go.m_Destroyed; });
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            if (go.m_Destroyed || all.Contains(go)) return;
            all.Add(go);
            foreach (Transform child in go.transform.Children()) Collect(child.gameObject, all);
        }

        static void Retire(List<Component> components)
        {
            foreach (Component c in components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed && mb.m_Live)
                {
                    mb.m_Live = false;
                    Call(mb, "OnDisable");
                }
            }
            foreach (Component c in components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed && mb.m_Awake)
                {
                    Call(mb, "OnDestroy");
                    StopCoroutines(mb);
                }
            }
            foreach (Component c in components) c.m_Destroyed = true;
            s_Components.RemoveAll(delegate(Component c) { return c.m_Destroyed; });
        }
    }
}
