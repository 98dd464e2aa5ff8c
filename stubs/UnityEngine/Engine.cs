// Stand-in for the Unity engine's player loop, scene loading and data services (Time, Application, Debug,
// Resources, PlayerPrefs, WWW). The host (example/, tests/) registers the levels and steps the frames in
// simulated time through Engine; nothing here waits in real time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Drives simulated frames: each Step advances Time, builds a level whose async load may
    /// activate, sends Start once and then Update and LateUpdate to live components by reflection,
    /// resumes coroutines after Update and, for end-of-frame waits, after LateUpdate, and finally
    /// destroys what Destroy queued. Refresh turns each component's active, enabled and destroyed
    /// state into Awake, OnEnable and OnDisable, and Deferred holds those messages back until a
    /// whole level or clone has been built.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static List<Component> pending;
        static AsyncOperation levelLoad;
        static int levelToLoad, frame;

        public static IEnumerable<GameObject> Roots { get { return objects.Where(go => !go.transform.parent).ToArray(); } }

        /// <summary>Registers how a level is built, as the editor's scene would hold it.</summary>
        public static void RegisterLevel(int index, Action build) { levels[index] = build; }

        /// <summary>A prefab: an object that lies outside the scene until it is instantiated.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name) { asset = true }; }

        /// <summary>Destroys every object and sets time, levels and prefs back to the start.</summary>
        public static void Reset()
        {
            foreach (var go in Roots) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            doomed.Clear();
            levels.Clear();
            levelLoad = null;
            frame = 0;
            Time.Reset();
            PlayerPrefs.file = null;
        }

        public static void LoadLevel(int index)
        {
            foreach (var go in Roots.Where(go => !go.keep && !go.asset)) DestroyNow(go);
            Deferred(levels[index]);
        }

        internal static AsyncOperation LoadLevelAsync(int index)
        {
            levelToLoad = index;
            return levelLoad = new AsyncOperation { allowSceneActivation = true };
        }

        /// <summary>Runs frames of the given length until the simulated time has passed.</summary>
        public static void Run(float seconds, float frameTime = 1f / 30f)
        {
            for (float t = 0; t < seconds; t += frameTime) Step(frameTime);
        }

        public static void Step(float frameTime)
        {
            frame++;
            Time.Advance(frameTime);
            if (levelLoad != null && levelLoad.allowSceneActivation)
            {
                var op = levelLoad;
                levelLoad = null;
                LoadLevel(levelToLoad);
                op.isDone = true;
            }
            var list = objects.SelectMany(go => go.components).ToArray();
            foreach (var c in list.Where(c => c.live && !c.started))
            {
                c.started = true;
                Send(c, "Start", null, false);
            }
            foreach (var c in list.Where(c => c.live)) Send(c, "Update", null, false);
            RunCoroutines(false);
            foreach (var c in list.Where(c => c.live)) Send(c, "LateUpdate", null, false);
            RunCoroutines(true);
            foreach (var o in doomed.ToArray()) DestroyNow(o);
            doomed.Clear();
        }

        /// <summary>The editor's gizmo pass.</summary>
        public static void DrawGizmos()
        {
            foreach (var c in objects.SelectMany(go => go.components).Where(c => c.live).ToArray()) Send(c, "OnDrawGizmos", null, false);
        }

        internal static void Deferred(Action build)
        {
            if (pending != null)
            {
                build();
                return;
            }
            pending = new List<Component>();
            try
            {
                build();
            }
            finally
            {
                var list = pending;
                pending = null;
                foreach (var c in list) Refresh(c);
            }
        }

        internal static void Added(Component c)
        {
            if (pending != null) pending.Add(c);
            else Refresh(c);
        }

        internal static void ActiveChanged(GameObject go)
        {
            if (pending != null) return;
            foreach (var c in go.GetComponentsInChildren<Component>(true)) Refresh(c);
        }

        /// <summary>Sends Awake, OnEnable and OnDisable as the component's object and state now require.</summary>
        internal static void Refresh(Component c)
        {
            bool active = c.gameObject.activeInHierarchy && !c.dying;
            if (active && !c.awake)
            {
                c.awake = true;
                Send(c, "Awake", null, false);
            }
            bool live = active && c.awake && !c.destroyed && !(c is Behaviour && !((Behaviour)c).enabled);
            if (live == c.live) return;
            c.live = live;
            Send(c, live ? "OnEnable" : "OnDisable", null, false);
            if (!active) coroutines.ForEach(co => co.done |= co.owner == c);
        }

        internal static void Doom(Object o)
        {
            if (!doomed.Contains(o)) doomed.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (!o) return;
            var go = o as GameObject;
            var list = go ? go.GetComponentsInChildren<Component>(true) : new[] { (Component)o };
            foreach (var c in list)
            {
                c.dying = true;
                Refresh(c);
            }
            foreach (var c in list.Where(c => c.awake)) Send(c, "OnDestroy", null, false);
            foreach (var c in list)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            if (!go) return;
            foreach (var t in go.transform.Subtree().ToArray())
            {
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
            }
            if (go.transform.parent) go.transform.parent.children.Remove(go.transform);
        }

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            var copy = CloneTree(source, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (var pair in pairs)
            {
                for (var type = pair.Key.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        {
                            f.SetValue(pair.Value, MapValue(f.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            foreach (var pair in pairs) Added(pair.Value);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name) { active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            foreach (var child in source.transform.children)
            {
                var t = CloneTree(child.gameObject, map, pairs).transform;
                t.parent = go.transform;
                t.localPosition = child.localPosition;
            }
            foreach (var c in source.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            return go;
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object && map.TryGetValue((Object)value, out mapped)) return mapped;
            var array = value as Array;
            if (array == null) return value;
            var copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
            return copy;
        }

        /// <summary>Calls the component's method of that name, whatever its access, as a Unity message.</summary>
        internal static bool Send(Component c, string name, object value, bool hasValue)
        {
            MethodInfo m;
            string key = c.GetType().FullName + ":" + name;
            if (!methods.TryGetValue(key, out m))
            {
                for (var type = c.GetType(); m == null && type != typeof(Component); type = type.BaseType)
                {
                    m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length < 2);
                }
                methods[key] = m;
            }
            if (m == null) return false;
            var parameters = m.GetParameters();
            if (parameters.Length == 1 && !hasValue)
            {
                Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ": it requires 1 parameter");
                return true;
            }
            var args = parameters.Length == 0 ? null
                : new[] { value is IConvertible ? Convert.ChangeType(value, parameters[0].ParameterType) : value };
            try
            {
                var routine = m.Invoke(c, args) as IEnumerator;
                if (routine != null) StartCoroutine((MonoBehaviour)c, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            try
            {
                co.done = !co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.done = true;
            }
            if (co.done) return;
            co.wait = co.routine.Current;
            co.frame = frame;
            var seconds = co.wait as WaitForSeconds;
            if (seconds != null) co.until = Time.time + seconds.seconds;
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || co.frame >= frame) return false;
            if (co.wait is WaitForSeconds) return Time.time >= co.until;
            if (co.wait is Coroutine) return ((Coroutine)co.wait).done;
            if (co.wait is AsyncOperation) return ((AsyncOperation)co.wait).isDone;
            if (co.wait is WWW) return ((WWW)co.wait).isDone;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (!co.done && Ready(co, endOfFrame)) Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; }
        public static float maximumDeltaTime { get; set; }

        internal static void Reset()
        {
            time = deltaTime = realtimeSinceStartup = 0;
            timeScale = 1;
            maximumDeltaTime = 1f / 3f;
        }

        internal static void Advance(float frameTime)
        {
            deltaTime = Mathf.Min(frameTime, maximumDeltaTime) * timeScale;
            time += deltaTime;
            // Unity reads this from the system clock; here it is the running sum of the simulated
            // frame lengths, neither scaled nor clamped.
            realtimeSinceStartup += frameTime;
        }

        static Time() { Reset(); }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        /// <summary>GAME_DATA_PATH, or a folder under the user's local application data.</summary>
        public static string persistentDataPath
        {
            get
            {
                // Unity builds this path from the company and product names instead.
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "QuestionGame", "persistent");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static AsyncOperation LoadLevelAsync(int index) { return Engine.LoadLevelAsync(index); }
        /// <summary>
        /// Only prints the URL; Unity opens it in the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("[exception] " + exception); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Reads the file of that name, given without its extension, from the Resources folder beside the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"))
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == path);
            // Any file found comes back as a TextAsset, so asking for another type gives null, and
            // a missing Resources folder throws here; Unity loads the asset as its own type and
            // returns null when nothing is found.
            return file != null ? new TextAsset { name = path, text = File.ReadAllText(file) } as T : null;
        }

        /// <summary>
        /// Completes at once and frees nothing, whereas Unity unloads assets that nothing
        /// references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    /// <summary>Kept as JSON in PlayerPrefs.json under Application.persistentDataPath, written on each change.</summary>
    public static class PlayerPrefs
    {
        internal static string file;
        static Dictionary<string, object> prefs;

        static Dictionary<string, object> Prefs
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (path != file)
                {
                    file = path;
                    prefs = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) : new Dictionary<string, object>();
                }
                return prefs;
            }
        }

        static void Save() { File.WriteAllText(file, JsonConvert.SerializeObject(prefs, Formatting.Indented)); }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is long ? (int)(long)value : defaultValue;
        }

        public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
        public static void SetInt(string key, int value) { Prefs[key] = (long)value; Save(); }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Prefs.Remove(key)) Save();
        }
    }

    /// <summary>Reads file:// and http(s) URLs; done once read.</summary>
    public class WWW
    {
        public WWW(string url)
        {
            try
            {
                var uri = new Uri(url);
                // The request is read to the end here, blocking the caller, and isDone is always
                // true; Unity's WWW downloads in the background and reports isDone false until the
                // data has arrived.
                bytes = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : new HttpClient().GetByteArrayAsync(uri).Result;
            }
            catch (Exception e)
            {
                error = e.Message;
                bytes = new byte[0];
            }
        }

        public bool isDone { get { return true; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }
}
