// Stand-in for the Unity engine's player loop and its small services (Time, Input, Debug, Application, Screen,
// PlayerPrefs, SceneManager, Social). Engine is this stand-in's own entry point for the host (player/, tests):
// it holds the scene, runs one frame at a time, and hands scene loads back to the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static string ProjectRoot = Directory.GetCurrentDirectory();
        // Called with the scene name after SceneManager.LoadScene has cleared the scene.
        public static Action<string> SceneBuilder;
        public static readonly List<string> Exceptions = new List<string>();

        static readonly List<GameObject> sRoots = new List<GameObject>();
        static readonly List<Component> sComponents = new List<Component>();
        static readonly List<Invocation> sInvokes = new List<Invocation>();
        static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
        static string sPendingScene;

        class Invocation { public MonoBehaviour Target; public string Method; public float Due; public float Rate; }

        // Clears the scene and every queue; time scale back to ProjectSettings/TimeManager.asset.
        public static void Reset()
        {
            sRoots.Clear(); sComponents.Clear(); sInvokes.Clear(); sCoroutines.Clear(); sDestroyQueue.Clear();
            sPendingScene = null; Exceptions.Clear();
            Time.ResetClock(); Input.Reset(); Resources.ClearCache(); LayerMask.ResetLayers(); PlayerPrefs.Reload();
            DG.Tweening.DOTween.KillAll(false);
            UnityEngine.EventSystems.EventSystem.current = null;
        }

        public static IList<GameObject> Roots { get { return sRoots.AsReadOnly(); } }
        internal static void AddRoot(GameObject go) { if (!sRoots.Contains(go)) sRoots.Add(go); }
        internal static void RemoveRoot(GameObject go) { sRoots.Remove(go); }
        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (GameObject r in sRoots.ToArray())
                foreach (Transform t in r.transform.SelfAndDescendants()) yield return t.gameObject;
        }
        internal static void Register(Component c) { sComponents.Add(c); }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (sMethods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
                if (found != null) break;
            }
            sMethods[key] = found;
            return found;
        }
        // Runs a script method; an exception is logged and the frame goes on, as in Unity.
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }
        internal static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
        internal static void SendLifeCycle(Component c, string name)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m != null && m.GetParameters().Length == 0) Call(c, m, null);
        }

        internal static void Awake(Component c)
        {
            if (c.mAwoken) return;
            c.mAwoken = true;
            SendLifeCycle(c, "Awake");
        }
        // Awake for every not yet awoken component of the active part of go's hierarchy, parents first.
        internal static void Activate(GameObject go)
        {
            if (!go.mInScene || !go.activeInHierarchy) return;
            foreach (Component c in go.mComponents.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.mDestroyed) Awake(c);
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
                if (go.activeInHierarchy) Activate(child.gameObject);
        }
        // Coroutines stop when their object is deactivated, as in Unity.
        internal static void Deactivate(GameObject go)
        {
            foreach (Coroutine co in sCoroutines)
                if (co.Owner.gameObject.transform.SelfAndAncestors().Contains(go.transform)) co.mDone = true;
        }
        static IEnumerable<Transform> SelfAndAncestors(this Transform t) { for (; t != null; t = t.parent) yield return t; }

        internal static void AddInvoke(MonoBehaviour b, string method, float delay, float rate)
        {
            sInvokes.Add(new Invocation { Target = b, Method = method, Due = Time.time + delay, Rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour b, string method) { sInvokes.RemoveAll(i => ReferenceEquals(i.Target, b) && i.Method == method); }
        internal static bool IsInvoking(MonoBehaviour b, string method) { return sInvokes.Any(i => ReferenceEquals(i.Target, b) && i.Method == method); }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { Owner = owner };
            co.mStack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.mDone = true;
                return co;
            }
            sCoroutines.Add(co);
            Step(co);
            return co;
        }
        static void Step(Coroutine co)
        {
            while (!co.mDone)
            {
                IEnumerator top = co.mStack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.mDone = true; return; }
                if (!more)
                {
                    co.mStack.Pop();
                    if (co.mStack.Count == 0) co.mDone = true;
                    continue;
                }
                object y = top.Current;
                if (y is WaitForSeconds w) { co.mResumeAt = Time.time + w.mSeconds; return; }
                if (y is IEnumerator nested) { co.mStack.Push(nested); continue; }
                if (y is Coroutine other) { co.mWaitFor = other; return; }
                co.mResumeAt = Time.time;
                return;
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            sDestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }
        internal static bool PendingDestroy(GameObject go)
        {
            foreach (KeyValuePair<Object, float> p in sDestroyQueue)
                if (p.Value <= Time.time && p.Key is GameObject g && go.transform.SelfAndAncestors().Contains(g.transform)) return true;
            return false;
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj.mDestroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.SelfAndDescendants().ToArray())
                    foreach (Component c in t.gameObject.mComponents.ToArray())
                        if (c.mAwoken && !c.mDestroyed) SendLifeCycle(c, "OnDestroy");
                if (go.transform.parent != null) go.transform.parent.mChildren.Remove(go.transform);
                else sRoots.Remove(go);
                foreach (Transform t in go.transform.SelfAndDescendants().ToArray())
                {
                    t.gameObject.mDestroyed = true;
                    foreach (Component c in t.gameObject.mComponents) c.mDestroyed = true;
                }
            }
            else if (obj is Component comp)
            {
                // Only OnDestroy is sent here; Unity sends OnDisable to an enabled component
                // before OnDestroy.
                if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
                if (comp.mAwoken) SendLifeCycle(comp, "OnDestroy");
                comp.mDestroyed = true;
                comp.gameObject.mComponents.Remove(comp);
            }
            else obj.mDestroyed = true;
        }

        internal static void LoadScene(string name) { sPendingScene = name; }

        // One frame of the player loop, dt seconds of real time.
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            RunStarts();
            // Physics is stepped once with the whole frame's deltaTime, and no FixedUpdate is
            // sent; Unity runs zero or more fixed steps of fixedDeltaTime, each with FixedUpdate.
            Physics.Simulate(Time.deltaTime);
            foreach (Component c in sComponents.ToArray()) if (Live(c) && c.mStarted) SendLifeCycle(c, "Update");
            RunInvokes();
            RunCoroutines();
            DG.Tweening.DOTween.Update();
            foreach (Component c in sComponents.ToArray()) if (Live(c) && c.mStarted) SendLifeCycle(c, "LateUpdate");
            Input.EndFrame();
            RunDestroys();
            sComponents.RemoveAll(c => c.mDestroyed);
            if (sPendingScene != null)
            {
                string scene = sPendingScene;
                sPendingScene = null;
                foreach (GameObject root in sRoots.ToArray()) if (!root.mDontDestroy) DestroyNow(root);
                SceneBuilder?.Invoke(scene);
            }
        }
        static bool Live(Component c) { return !c.mDestroyed && c.mAwoken && c.Runs; }
        static void RunStarts()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                Component[] pending = sComponents.Where(c => !c.mStarted && Live(c)).ToArray();
                if (pending.Length == 0) return;
                foreach (Component c in pending)
                {
                    if (c.mStarted || !Live(c)) continue;
                    c.mStarted = true;
                    SendLifeCycle(c, "Start");
                }
            }
        }
        static void RunInvokes()
        {
            foreach (Invocation inv in sInvokes.ToArray())
            {
                if (!sInvokes.Contains(inv)) continue;
                if (inv.Target.mDestroyed) { sInvokes.Remove(inv); continue; }
                if (inv.Due > Time.time) continue;
                if (inv.Rate > 0) inv.Due += inv.Rate; else sInvokes.Remove(inv);
                MethodInfo m = FindMethod(inv.Target.GetType(), inv.Method);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + inv.Target.GetType().Name + "." + inv.Method + " couldn't be called."); continue; }
                Call(inv.Target, m, null);
            }
        }
        static void RunCoroutines()
        {
            foreach (Coroutine co in sCoroutines.ToArray())
            {
                if (co.Owner.mDestroyed) co.mDone = true;
                if (co.mDone) continue;
                if (co.mWaitFor != null) { if (!co.mWaitFor.mDone) continue; co.mWaitFor = null; }
                else if (co.mResumeAt > Time.time) continue;
                Step(co);
            }
            sCoroutines.RemoveAll(c => c.mDone);
        }
        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> p in sDestroyQueue.ToArray())
            {
                if (p.Value > Time.time) continue;
                sDestroyQueue.Remove(p);
                DestroyNow(p.Key);
            }
        }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal float mResumeAt;
        internal Coroutine mWaitFor;
        internal bool mDone;
    }

    public static class Time
    {
        static float sTimeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale { get { return sTimeScale; } set { sTimeScale = Math.Max(0f, value); } }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // Unlike Unity, which caps deltaTime at Time.maximumDeltaTime, this stub scales dt
            // without any cap.
            deltaTime = dt * sTimeScale;
            unscaledTime += dt;
            time += deltaTime;
        }
        // The time scale of normal play is read from ProjectSettings/TimeManager.asset ("m_TimeScale: 3").
        internal static void ResetClock()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            sTimeScale = 1f;
            string file = System.IO.Path.Combine(Engine.ProjectRoot, "ProjectSettings", "TimeManager.asset");
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                    if (line.Trim().StartsWith("m_TimeScale:"))
                        sTimeScale = float.Parse(line.Split(':')[1].Trim(), CultureInfo.InvariantCulture);
        }
    }

    public enum KeyCode { Escape }

    // Input as the host sets it: the mouse position and left button, and keys held down.
    public static class Input
    {
        static Vector3 sMouse;
        static bool sButton, sPrevButton;
        static readonly HashSet<string> sKeys = new HashSet<string>(), sPrevKeys = new HashSet<string>();
        static HashSet<string> sFrameKeys = new HashSet<string>(), sFramePrev = new HashSet<string>();
        static bool sFrameButton, sFramePrevButton;

        public static void SetMouse(Vector2 position, bool leftButton) { sMouse = new Vector3(position.x, position.y, 0); sButton = leftButton; }
        public static void SetKey(string key, bool down) { if (down) sKeys.Add(key.ToLowerInvariant()); else sKeys.Remove(key.ToLowerInvariant()); }
        internal static void Reset() { sKeys.Clear(); sPrevKeys.Clear(); sFrameKeys.Clear(); sFramePrev.Clear(); sButton = sPrevButton = sFrameButton = sFramePrevButton = false; sMouse = Vector3.zero; }
        internal static void BeginFrame()
        {
            sFramePrevButton = sPrevButton; sFrameButton = sButton;
            sFramePrev = new HashSet<string>(sPrevKeys); sFrameKeys = new HashSet<string>(sKeys);
        }
        internal static void EndFrame()
        {
            sPrevButton = sFrameButton;
            sPrevKeys.Clear(); foreach (string k in sFrameKeys) sPrevKeys.Add(k);
        }

        public static Vector3 mousePosition { get { return sMouse; } }
        /// <summary>
        /// Only the left button exists in this stub, so any other button index gives false; Unity
        /// reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int b) { return b == 0 && sFrameButton; }
        public static bool GetMouseButtonDown(int b) { return b == 0 && sFrameButton && !sFramePrevButton; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && !sFrameButton && sFramePrevButton; }
        public static bool GetKeyDown(string k) { k = k.ToLowerInvariant(); return sFrameKeys.Contains(k) && !sFramePrev.Contains(k); }
        public static bool GetKeyUp(string k) { k = k.ToLowerInvariant(); return !sFrameKeys.Contains(k) && sFramePrev.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return GetKeyUp(k.ToString()); }
    }

    public static class Debug
    {
        // Where log lines go: standard output unless the host says otherwise.
        public static Action<string> Sink = Console.WriteLine;
        public static void Log(object message) { Sink(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Sink("[warning] " + message); }
        public static void LogError(object message) { Sink("[error] " + message); }
        public static void LogException(Exception e)
        {
            Engine.Exceptions.Add(e.ToString());
            Sink("[exception] " + e);
        }
        /// <summary>
        /// The body is empty in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Application
    {
        static string sData;
        // Outside the repository unless the host sets another folder.
        public static string persistentDataPath
        {
            get
            {
                if (sData == null)
                    sData = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "DefaultCompany", "Game");
                Directory.CreateDirectory(sData);
                return sData;
            }
            set { sData = value; PlayerPrefs.Reload(); }
        }
        /// <summary>
        /// This stub only saves PlayerPrefs and the program keeps running; in a Unity player Quit
        /// also ends the application.
        /// </summary>
        public static void Quit() { PlayerPrefs.Save(); }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, writable fields in this stub; in Unity they are read-only and report
        /// the real window size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    // Kept in Application.persistentDataPath/PlayerPrefs.txt: one "type key value" a line (key and value escaped).
    public static class PlayerPrefs
    {
        static Dictionary<string, object> sValues;
        static string FilePath { get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (sValues != null) return sValues;
                sValues = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                        if (p[0] == "i") sValues[key] = int.Parse(v, CultureInfo.InvariantCulture);
                        else if (p[0] == "f") sValues[key] = float.Parse(v, CultureInfo.InvariantCulture);
                        else sValues[key] = v;
                    }
                return sValues;
            }
        }
        internal static void Reload() { sValues = null; }
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                lines.Add(type + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(v));
            }
            File.WriteAllLines(FilePath, lines);
        }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key, int def = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : def; }
        public static float GetFloat(string key, float def = 0) { return Values.TryGetValue(key, out object v) && v is float f ? f : def; }
        public static string GetString(string key, string def = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : def; }
    }

    // No game service on this machine: the leaderboard says so in the log.
    public static class Social
    {
        public static void ShowLeaderboardUI() { Debug.Log("[social] no game service here: leaderboard not shown"); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILeaderboard { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Like Unity, the scene changes at the end of the frame: the scene is destroyed and the host builds the new one.
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}
