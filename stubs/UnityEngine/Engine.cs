// The stand-in engine's driver: what Unity's player loop does for the scripts. It calls the
// lifecycle messages by reflection (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), runs
// coroutines and Invoke timers, destroys objects at the end of the frame, sends OnMouseDown/Up to
// the collider under the mouse, and loads the scenes that the host registers.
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
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, float time)> s_Invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<int, (string name, Action build)> s_Scenes = new Dictionary<int, (string, Action)>();
        internal static int s_Suspend;
        static int? s_PendingScene;
        static GameObject s_MouseTarget;

        public static int frameCount { get; private set; }
        public static int ActiveSceneIndex { get; private set; } = -1;
        public static string ActiveSceneName => s_Scenes.TryGetValue(ActiveSceneIndex, out var s) ? s.name : "";

        // ---- start-up and scenes ------------------------------------------------------------

        /// <summary>Destroys every object as quitting would, and forgets every timer and scene: a
        /// fresh engine (each start begins with it).</summary>
        public static void Reset()
        {
            s_Suspend = 0;
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
            FlushDestroy();
            foreach (var go in s_Objects.ToArray()) go.m_Destroyed = true;
            foreach (var mb in s_Behaviours) mb.m_Destroyed = true;
            s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
            s_PendingDestroy.Clear(); s_Scenes.Clear();
            s_PendingScene = null; s_MouseTarget = null;
            frameCount = 0; ActiveSceneIndex = -1;
            Time.time = 0f;
            Input.Reset();
            Resources.Clear();
            AudioListener.pause = false;
            PlayerPrefs.Reload(); // a new start reads the saved prefs afresh
        }

        /// <summary>Runs the [RuntimeInitializeOnLoadMethod] methods of the given assemblies once.</summary>
        public static void RunStartupMethods(params Assembly[] assemblies)
        {
            foreach (var asm in assemblies)
                foreach (var type in asm.GetTypes())
                    foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null)
                            Call(null, m, null);
        }

        public static void RegisterScene(int buildIndex, string name, Action build) => s_Scenes[buildIndex] = (name, build);

        public static int SceneIndex(string name)
        {
            foreach (var kv in s_Scenes) if (kv.Value.name == name) return kv.Key;
            return -1;
        }

        internal static void RequestScene(int index)
        {
            if (!s_Scenes.ContainsKey(index)) { Debug.LogError($"Scene with build index {index} couldn't be loaded"); return; }
            s_PendingScene = index;
        }

        /// <summary>Unloads every object not kept by DontDestroyOnLoad and builds the scene at once.</summary>
        public static void LoadSceneNow(int index)
        {
            s_PendingScene = null;
            foreach (var go in s_Objects.ToArray())
                if (go.transform.m_Parent == null && !go.m_DontDestroyOnLoad && !go.m_IsAsset && !go.m_Destroyed)
                    DestroyNow(go);
            ActiveSceneIndex = index;
            Debug.Log($"[scene] {s_Scenes[index].name} ({index}) loaded");
            Build(s_Scenes[index].build);
        }

        /// <summary>Creates objects with the lifecycle held back, then wakes them as a loaded scene.</summary>
        public static void Build(Action build)
        {
            s_Suspend++;
            try { build(); }
            finally { s_Suspend--; }
            if (s_Suspend == 0)
                foreach (var go in s_Objects.ToArray())
                    if (go.transform.m_Parent == null) ActivateTree(go);
        }

        /// <summary>Makes a template hierarchy a prefab asset: it never runs, Instantiate copies it.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.MarkAsset(true);
            return go;
        }

        // ---- the frame ----------------------------------------------------------------------

        public static void Frame()
        {
            frameCount++;
            // Time.time grows by the fixed FrameTime of 1/60 s on every call, unlike Unity, where
            // it follows the real time that each frame takes.
            Time.time += FrameTime;
            SendMouseEvents();
            EventSystems.EventSystem.UpdatePointer();
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Started && mb.m_EnabledCalled && !mb.m_Destroyed)
                {
                    mb.m_Started = true;
                    CallMessage(mb, "Start", null);
                }
            // Start and Update are the only per-frame messages sent here. Unity also sends
            // FixedUpdate and LateUpdate, and scripts here never receive those.
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_EnabledCalled && !mb.m_Destroyed)
                    CallMessage(mb, "Update", null);
            RunInvokes();
            RunCoroutines();
            FlushDestroy();
            if (s_PendingScene is int scene) LoadSceneNow(scene);
            Input.EndFrame();
        }

        /// <summary>
        /// Only OnMouseDown and OnMouseUp, for the left button, reach scripts here. Unity also
        /// sends OnMouseDrag, OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseUpAsButton.
        /// </summary>
        static void SendMouseEvents()
        {
            if (Input.GetMouseButtonDown(0))
            {
                s_MouseTarget = Raycast(Input.mousePosition);
                if (s_MouseTarget != null) SendToBehaviours(s_MouseTarget, "OnMouseDown");
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (s_MouseTarget != null) SendToBehaviours(s_MouseTarget, "OnMouseUp");
                s_MouseTarget = null;
            }
        }

        /// <summary>The object whose enabled 2D collider lies under a screen point, nearest the camera first.</summary>
        public static GameObject Raycast(Vector3 screenPoint)
        {
            Camera cam = Camera.main;
            if (cam == null) return null;
            Vector2 p = cam.ScreenToWorldPoint(screenPoint);
            GameObject best = null;
            float bestZ = float.MaxValue;
            foreach (var go in s_Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components)
                    if (c is Collider2D col && col.enabled && !col.m_Destroyed && col.OverlapPoint(p) && go.transform.position.z < bestZ)
                    {
                        best = go;
                        bestZ = go.transform.position.z;
                    }
            }
            return best;
        }

        static void SendToBehaviours(GameObject go, string message)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) CallMessage(mb, message, null);
        }

        // ---- objects ------------------------------------------------------------------------

        internal static void Register(GameObject go) => s_Objects.Add(go);

        public static IEnumerable<GameObject> Roots() =>
            s_Objects.Where(go => !go.m_Destroyed && !go.m_IsAsset && go.transform.m_Parent == null).ToArray();

        /// <summary>The roots of the loaded scene: those that DontDestroyOnLoad does not keep.</summary>
        public static IEnumerable<GameObject> SceneRoots() => Roots().Where(go => !go.m_DontDestroyOnLoad).ToArray();

        internal static GameObject FindActive(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/', 2);
                foreach (var root in Roots())
                    if (root.name == parts[0] && root.activeInHierarchy)
                    {
                        var t = root.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (var go in s_Objects)
                if (!go.m_Destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            return c;
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && s_Suspend == 0 && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake", null);
            }
            if (mb.enabled && !mb.m_EnabledCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_EnabledCalled = true;
                CallMessage(mb, "OnEnable", null);
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (s_Suspend > 0 || go.m_Destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.m_Destroyed) Wake(mb);
            }
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) ActivateTree(child.m_GameObject);
        }

        internal static void DeactivateTree(GameObject go)
        {
            if (s_Suspend > 0) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, null);
                    Disable(mb);
                }
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) DeactivateTree(child.m_GameObject);
        }

        internal static void OnEnabledChanged(MonoBehaviour mb)
        {
            if (s_Suspend > 0 || mb.gameObject == null || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Wake(mb);
            else Disable(mb);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_EnabledCalled) return;
            mb.m_EnabledCalled = false;
            CallMessage(mb, "OnDisable", null);
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (obj is GameObject || obj is Component) { if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj); }
            else obj.m_Destroyed = true;
        }

        static void FlushDestroy()
        {
            while (s_PendingDestroy.Count > 0)
            {
                var obj = s_PendingDestroy[0];
                s_PendingDestroy.RemoveAt(0);
                if (obj.m_Destroyed) continue;
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c) DestroyComponent(c);
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.activeInHierarchy) DeactivateTree(go);
            DestroyTree(go);
            go.transform.m_Parent?.m_Children.Remove(go.transform);
            go.transform.m_Parent = null;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
            foreach (var c in go.m_Components.ToArray()) DestroyComponent(c);
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
                CancelInvoke(mb);
                Disable(mb);
                if (mb.m_Awoken) CallMessage(mb, "OnDestroy", null);
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        // ---- messages -----------------------------------------------------------------------

        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))))
                        return m;
                }
            return null;
        }

        /// <summary>Calls a message by name on one behaviour; false when it has no such method.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, object arg)
        {
            var key = (mb.GetType(), name);
            if (arg != null || !s_Messages.TryGetValue(key, out var m))
            {
                m = FindMethod(mb.GetType(), name, arg);
                if (arg == null) s_Messages[key] = m;
            }
            if (m == null) return false;
            Call(mb, m, arg);
            return true;
        }

        static void Call(object target, MethodInfo m, object arg)
        {
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        // ---- Invoke -------------------------------------------------------------------------

        internal static void Invoke(MonoBehaviour mb, string method, float delay) => s_Invokes.Add((mb, method, Time.time + delay));

        internal static void CancelInvoke(MonoBehaviour mb) => s_Invokes.RemoveAll(i => i.target == mb);

        static void RunInvokes()
        {
            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.time > Time.time + 1e-4f) continue;
                s_Invokes.Remove(inv);
                if (!inv.target.m_Destroyed && !CallMessage(inv.target, inv.method, null))
                    Debug.LogError($"Trying to Invoke method: {inv.target.GetType().Name}.{inv.method} couldn't be called.");
            }
        }

        // ---- coroutines ---------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (var co in s_Coroutines.ToArray())
                if (co.m_Owner == owner && (methodName == null || co.m_MethodName == methodName)) StopCoroutine(co);
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.m_Done = true;
            s_Coroutines.Remove(co);
        }

        static void RunCoroutines()
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_LastFrame == frameCount) continue;
                if (co.m_WaitUntil > Time.time + 1e-4f) continue;
                if (co.m_WaitFor != null && !co.m_WaitFor.m_Done) continue;
                if (co.m_WaitOp != null && !co.m_WaitOp.isDone) continue;
                Step(co);
            }
        }

        static void Step(Coroutine co)
        {
            co.m_LastFrame = frameCount;
            co.m_WaitUntil = 0f;
            co.m_WaitFor = null;
            co.m_WaitOp = null;
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0) { StopCoroutine(co); return; }
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    StopCoroutine(co);
                    return;
                }
                if (co.m_Done) return;
                if (!moved) { co.m_Stack.Pop(); continue; }
                switch (top.Current)
                {
                    case null:
                        return;
                    case WaitForSeconds w:
                        co.m_WaitUntil = Time.time + w.m_Seconds;
                        return;
                    case Coroutine c:
                        if (c.m_Done) continue;
                        co.m_WaitFor = c;
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        co.m_WaitOp = op;
                        return;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal int m_LastFrame;
        internal float m_WaitUntil;
        internal Coroutine m_WaitFor;
        internal AsyncOperation m_WaitOp;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// The base class always reports done, so a coroutine that yields one goes on within the
        /// same step. In Unity, isDone stays false until the operation has finished.
        /// </summary>
        public virtual bool isDone => true;
    }
}
