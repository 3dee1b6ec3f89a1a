// Host control of the Unity stand-in. NOT Unity API: this is the part the Unity player itself
// plays (scene and prefab registry, the frame loop, input, settings). The game never calls it; the
// start (player/) and the tests do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>A component the engine advances once a frame, after coroutines and tweens.</summary>
    internal interface IFrameTicker
    {
        void Advance(float deltaTime);
    }

    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        private const int KeptSceneHandle = -1;

        // ----- Settings (set after Reset, before Start) -----
        public static RuntimePlatform Platform;
        public static bool IsEditor;
        public static bool DebugBuild;
        public static int ScreenWidth;
        public static int ScreenHeight;
        public static int GraphicsMemoryMB;
        public static NetworkReachability Reachability;
        public static string PersistentDataPath;
        public static int Seed;
        public static bool CameraAccess;
        public static bool CameraRollAccess;
        public static WebCamDevice[] WebCamDevices;
        /// <summary>Where each log line goes besides Engine.Log (the player prints it).</summary>
        public static Action<string> Output;

        // ----- What the run recorded -----
        public static readonly List<string> Log = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested { get; internal set; }

        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Queue<Action> inputQueue = new Queue<Action>();
        private static string pendingScene;
        private static bool building;
        private static bool buildingAsset;
        private static int activeHandle;
        private static string activeName = string.Empty;
        private static int nextHandle;

        internal static int frameCount;
        internal static double time;
        internal static System.Random random;

        static Engine() { Reset(); }

        /// <summary>Drops every object, registration and record, and restores the default settings.</summary>
        public static void Reset()
        {
            roots.Clear(); pendingDestroy.Clear(); coroutines.Clear(); invokes.Clear();
            inputQueue.Clear(); sceneBuilders.Clear(); prefabBuilders.Clear(); prefabs.Clear();
            Log.Clear(); Errors.Clear(); OpenedUrls.Clear();
            Platform = RuntimePlatform.Android;
            IsEditor = false;
            DebugBuild = false;
            ScreenWidth = 1024;
            ScreenHeight = 768;
            GraphicsMemoryMB = 1024;
            Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            PersistentDataPath = Path.Combine(Path.GetTempPath(), "snowman-data");
            Seed = 1;
            CameraAccess = true;
            CameraRollAccess = true;
            WebCamDevices = new WebCamDevice[0];
            Output = null;
            QuitRequested = false;
            pendingScene = null;
            building = buildingAsset = false;
            activeHandle = 0; activeName = string.Empty; nextHandle = 0;
            frameCount = 0; time = 0;
            random = new System.Random(1);
            Input.Reset();
            Application.ResetEvents();
            PlayerPrefs.Reset();
            EventSystem.current = null;
            SB_AndroidNative.Reset();
            WebViewObject.Reset();
            DG.Tweening.DOTween.Reset();
            tk2dCamera.Instance = null;
            tk2dSpriteCollectionData.sizes.Clear();
        }

        public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }

        /// <summary>A prefab that Resources.Load finds at this path, built once on first load.</summary>
        public static void RegisterPrefab(string resourcesPath, Func<GameObject> builder) { prefabBuilders[resourcesPath] = builder; }

        /// <summary>The clips an Animator's states play, by clip name (Unity's controller asset).</summary>
        public static void SetAnimatorClips(Animator animator, params AnimationClip[] clips) { animator.clips.AddRange(clips); }

        /// <summary>A tk2d sprite's size by name (a blank placeholder is 100 x 100 otherwise).</summary>
        public static void SetSpriteSize(string spriteName, Vector2 size) { tk2dSpriteCollectionData.sizes[spriteName] = size; }

        /// <summary>Starts the game as the player would: loads the first scene.</summary>
        public static void Start(string sceneName)
        {
            random = new System.Random(Seed);
            Directory.CreateDirectory(PersistentDataPath);
            LoadSceneNow(sceneName);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-6)); }

        // ----- Input: each call is taken on the next frame, which it runs -----

        public static void PointerDown(float x, float y)
        {
            Queue(() =>
            {
                Input.Press(new Vector3(x, y, 0));
                if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(null);
            });
        }

        public static void PointerMove(float x, float y) { Queue(() => Input.Move(new Vector3(x, y, 0))); }
        public static void PointerUp(float x, float y) { Queue(() => Input.Release(new Vector3(x, y, 0))); }
        public static void KeyPress(KeyCode key) { Queue(() => Input.KeyDown(key)); }

        /// <summary>
        /// Presses a UI button by its GameObject name ("Ancestor/Name" picks among several, "Name#N"
        /// the N-th in the hierarchy); otherwise the topmost (last in the hierarchy) wins. Runs
        /// pointer-down and pointer-up handlers, then onClick when the button is active and
        /// interactable. False when no active button matches.
        /// </summary>
        public static bool Press(string spec)
        {
            string[] parts = spec.Split('/');
            string[] last = parts[parts.Length - 1].Split('#');
            string name = last[0];
            string ancestor = parts.Length > 1 ? parts[0] : null;
            GameObject[] matches = ActiveObjects()
                .Where(g => g.name == name && g.GetComponent<UI.Button>() != null)
                .Where(g => ancestor == null || HasAncestor(g.transform, ancestor))
                .ToArray();
            GameObject target = last.Length > 1 ? matches.ElementAtOrDefault(int.Parse(last[1]) - 1) : matches.LastOrDefault();
            if (target == null) return false;
            Queue(() =>
            {
                if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(target);
                var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
                foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>()) Guard(() => h.OnPointerDown(data));
                foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>()) Guard(() => h.OnPointerUp(data));
                UI.Button button = target.GetComponent<UI.Button>();
                if (target.activeInHierarchy && button.IsInteractable()) Guard(() => button.onClick.Invoke());
            });
            return true;
        }

        private static bool HasAncestor(Transform t, string name)
        {
            for (Transform p = t.parent; p != null; p = p.parent) if (p.gameObject.name == name) return true;
            return false;
        }

        /// <summary>The application goes to the background (true) or comes back (false).</summary>
        public static void ApplicationPause(bool paused)
        {
            Queue(() => Broadcast("OnApplicationPause", paused));
        }

        public static void ApplicationQuit()
        {
            // Only OnApplicationQuit is sent, at once rather than on a frame, and RunFrames then
            // stops; Unity goes on to tear the scene down with OnDisable and OnDestroy, which
            // never run here.
            Broadcast("OnApplicationQuit", null);
            QuitRequested = true;
        }

        /// <summary>Answers the native popup that is waiting (ok or cancel).</summary>
        public static bool AnswerPopup(bool ok)
        {
            bool answered = SB_AndroidNative.Answer(ok);
            if (answered) RunFrames(1);
            return answered;
        }

        /// <summary>Sends a message from the showing web page ("load", "close", "exitlink?url=...").</summary>
        public static bool PageMessage(string message)
        {
            bool sent = WebViewObject.SendFromPage(message);
            if (sent) RunFrames(1);
            return sent;
        }

        private static void Queue(Action a)
        {
            inputQueue.Enqueue(a);
            RunFrames(1);
        }

        // ----- Log -----

        internal static void Write(string line, bool error)
        {
            Log.Add(line);
            if (error) Errors.Add(line);
            Output?.Invoke(line);
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ----- Frame loop -----

        private static void Frame()
        {
            frameCount++;
            // Time grows by exactly FrameTime each frame, so 60 frames are always one second
            // whatever the real clock does; Unity measures each frame's time from the clock.
            time = frameCount * (double)FrameTime;
            Input.BeginFrame();
            while (inputQueue.Count > 0) Guard(inputQueue.Dequeue());

            foreach (Component c in Components())
            {
                if (!c.started && c.awoken && IsLive(c))
                {
                    c.started = true;
                    Call(c, "Start", null);
                }
            }
            // FixedUpdate is never called here; Unity calls it on a fixed physics step, zero or
            // more times per frame, before Update.
            foreach (Component c in Components()) if (c.started && IsLive(c)) Call(c, "Update", null);

            foreach (var inv in invokes.Where(i => i.due <= time + 1e-9).ToList())
            {
                invokes.Remove(inv);
                if (!Object.IsNull(inv.target) && !Call(inv.target, inv.method, null))
                {
                    Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                }
            }
            ResumeCoroutines(false);
            DG.Tweening.DOTween.Tick(FrameTime);
            foreach (Component c in Components()) if (c is IFrameTicker t && IsLive(c)) Guard(() => t.Advance(FrameTime));
            foreach (Component c in Components()) if (c.started && IsLive(c)) Call(c, "LateUpdate", null);
            // OnGUI runs once per frame here; Unity can call it several times a frame, once per
            // GUI event such as layout and repaint.
            foreach (Component c in Components()) if (c.started && IsLive(c)) Call(c, "OnGUI", null);
            ResumeCoroutines(true);

            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
            }
        }

        private static bool IsLive(Component c)
        {
            if (c.destroyed || !c.m_GameObject.activeInHierarchy) return false;
            return !(c is Behaviour b) || b.enabled;
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            return roots.ToList().SelectMany(r => r.transform.Subtree(false));
        }

        private static List<Component> Components()
        {
            return ActiveObjects().SelectMany(g => g.components).ToList();
        }

        // ----- Scenes -----

        internal static void RequestLoad(string name)
        {
            if (sceneBuilders.ContainsKey(name)) pendingScene = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }

        private static void LoadSceneNow(string name)
        {
            if (!sceneBuilders.TryGetValue(name, out Action builder)) throw new ArgumentException("Scene '" + name + "' is not registered.");
            foreach (GameObject r in roots.Where(r => r.sceneHandle != KeptSceneHandle).ToList()) DestroyNow(r);
            activeHandle = ++nextHandle;
            activeName = name;
            building = true;
            try { builder(); }
            finally { building = false; }
            foreach (GameObject r in roots.Where(r => r.sceneHandle == activeHandle).ToList()) Wake(r.transform.Subtree(false).ToList());
            // OnLevelWasLoaded gets the load's handle, which counts loads from 1 after Reset;
            // Unity passes the scene's build index, so a scene loaded twice gets two different
            // numbers here.
            Broadcast("OnLevelWasLoaded", activeHandle);
        }

        internal static Scene ActiveScene() { return new Scene(activeHandle, activeName); }

        internal static Scene SceneOf(GameObject go)
        {
            int h = go.transform.root.gameObject.sceneHandle;
            return h == KeptSceneHandle ? new Scene(h, "DontDestroyOnLoad") : new Scene(h, h == activeHandle ? activeName : string.Empty);
        }

        internal static GameObject[] RootsOf(int handle) { return roots.Where(r => r.sceneHandle == handle).ToArray(); }

        /// <summary>
        /// A non-root object is silently left in its scene; Unity logs a warning when
        /// DontDestroyOnLoad is given one.
        /// </summary>
        internal static void KeepAcrossLoads(GameObject root) { if (root.transform.parent == null) root.sceneHandle = KeptSceneHandle; }

        // ----- Objects -----

        internal static void Register(GameObject go)
        {
            if (buildingAsset) { go.isAsset = true; return; }
            go.sceneHandle = activeHandle;
            roots.Add(go);
        }

        internal static void Reparent(Transform t, Transform newParent)
        {
            if (t.m_Parent != null) t.m_Parent.children.Remove(t);
            else roots.Remove(t.gameObject);
            t.m_Parent = newParent;
            if (newParent != null) newParent.children.Add(t);
            else if (!t.gameObject.isAsset)
            {
                t.gameObject.sceneHandle = activeHandle;
                roots.Add(t.gameObject);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!building && !c.m_GameObject.isAsset && c.m_GameObject.activeInHierarchy) Wake(new List<GameObject> { c.m_GameObject });
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (building || go.isAsset) return;
            List<GameObject> subtree = go.transform.Subtree(true).Where(g => g.activeInHierarchy == active).ToList();
            if (active) { Wake(subtree); return; }
            foreach (Component c in subtree.SelectMany(g => g.components).ToList()) Disable(c);
            coroutines.RemoveAll(r => subtree.Contains(r.owner.m_GameObject));
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (building || !b.awoken || !b.m_GameObject.activeInHierarchy) return;
            if (b.enabled && !b.enableSent) { b.enableSent = true; Call(b, "OnEnable", null); }
            else if (!b.enabled) Disable(b);
        }

        private static void Disable(Component c)
        {
            if (!c.enableSent) return;
            c.enableSent = false;
            Call(c, "OnDisable", null);
        }

        private static void Wake(List<GameObject> objects)
        {
            foreach (Component c in objects.SelectMany(g => g.components).ToList())
            {
                if (c.destroyed || !c.m_GameObject.activeInHierarchy) continue;
                if (!c.awoken)
                {
                    c.awoken = true;
                    Call(c, "Awake", null);
                }
                if (c is Behaviour b && b.enabled && !b.enableSent && !b.destroyed)
                {
                    b.enableSent = true;
                    Call(b, "OnEnable", null);
                }
            }
        }

        internal static void ScheduleDestroy(Object o) { if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                else roots.Remove(go);
                foreach (GameObject g in go.transform.Subtree(true).ToList())
                {
                    foreach (Component c in g.components.ToList()) DestroyComponent(c);
                    g.destroyed = true;
                }
                return;
            }
            if (o is Component comp)
            {
                comp.m_GameObject.components.Remove(comp);
                DestroyComponent(comp);
                return;
            }
            o.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            Disable(c);
            if (c.awoken) Call(c, "OnDestroy", null);
            c.destroyed = true;
            coroutines.RemoveAll(r => r.owner == c);
        }

        // ----- Prefabs and copies -----

        internal static GameObject LoadPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject go)) return go;
            if (!prefabBuilders.TryGetValue(path, out Func<GameObject> builder)) return null;
            buildingAsset = true;
            try { go = builder(); }
            finally { buildingAsset = false; }
            prefabs[path] = go;
            return go;
        }

        /// <summary>
        /// Copies a hierarchy as Instantiate does: every component with its serialized fields
        /// (public or [SerializeField]), references into the copied hierarchy pointing at the copy.
        /// </summary>
        internal static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            map = map ?? new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy;
            try
            {
                copy = CopyObjects(original, null, map);
                copy.name = original.name + "(Clone)";
                foreach (var pair in map.ToList()) if (pair.Key is Component) Serialization.CopyFields(pair.Key, pair.Value, map);
                copy.transform.position = original.transform.position;
            }
            finally { building = wasBuilding; }
            if (!building && copy.activeInHierarchy) Wake(copy.transform.Subtree(false).ToList());
            return copy;
        }

        private static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            dst.activeSelfValue = src.activeSelfValue;
            map[src] = dst;
            if (src.transform is RectTransform) dst.AddComponent<RectTransform>();
            map[src.transform] = dst.transform;
            if (parent != null) Reparent(dst.transform, parent);
            foreach (Component c in src.components.Where(c => !(c is Transform)))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children) CopyObjects(child.gameObject, dst.transform, map);
            return dst;
        }

        // ----- Messages -----

        /// <summary>
        /// The method Unity would call for a message: found by name on the most derived type that
        /// declares it, private ones of base classes included. With no argument only a
        /// parameterless method fits; with one, a one-parameter method is preferred.
        /// </summary>
        internal static MethodInfo FindMessage(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (messageCache.TryGetValue(key, out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
            {
                MethodInfo[] named = t.GetMethods(flags).Where(m => m.Name == name).ToArray();
                found = named.FirstOrDefault(m => m.GetParameters().Length == args)
                    ?? (args == 1 ? named.FirstOrDefault(m => m.GetParameters().Length == 0) : null);
            }
            messageCache[key] = found;
            return found;
        }

        /// <summary>Calls a message by name on one component; false when it has no such method.</summary>
        internal static bool Call(Component c, string name, object arg)
        {
            MethodInfo m = FindMessage(c.GetType(), name, arg == null ? 0 : 1);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            Guard(() => m.Invoke(c, args));
            return true;
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            bool any = false;
            foreach (Component c in go.components.ToList()) if (c is MonoBehaviour && !c.destroyed) any |= Call(c, name, value);
            if (!any) Debug.LogError("SendMessage " + name + " has no receiver on " + go.name + "!");
        }

        private static void Broadcast(string name, object arg)
        {
            foreach (Component c in Components()) if (c is MonoBehaviour && c.awoken) Call(c, name, arg);
        }

        // ----- Coroutines and Invoke -----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && c.methodName == methodName).ToList()) Finish(co);
        }

        private static void Step(Coroutine co)
        {
            bool more = false;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); }
            if (!more) { Finish(co); return; }
            object y = co.routine.Current;
            co.waitFor = y;
            co.resumeFrame = frameCount;
            if (y is WaitForSeconds w) co.resumeAt = time + w.seconds;
            else if (y is IEnumerator nested) co.waitFor = StartCoroutine(co.owner, nested, null);
        }

        private static void Finish(Coroutine co)
        {
            if (co.done) return;
            co.done = true;
            coroutines.Remove(co);
            foreach (Coroutine waiter in coroutines.Where(c => c.waitFor == co).ToList()) Step(waiter);
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                object w = co.waitFor;
                bool ready;
                if (endOfFrame) ready = w is WaitForEndOfFrame;
                else if (w is WaitForEndOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = co.resumeAt <= time + 1e-9;
                else if (w is Coroutine inner) ready = inner.done;
                else if (w is WWW www) ready = www.isDone;
                else ready = co.resumeFrame < frameCount;
                if (ready) Step(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add((target, method, time + delay));
        }
    }
}
