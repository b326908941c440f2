// Stand-in for the Unity engine's player loop and its static services (Time, Input, Debug,
// Application, QualitySettings, Screen, PlayerPrefs, SceneManager). Host is the engine's side:
// the program that plays the engine (example/, tests) builds scenes and runs frames through it.
// As in the engine, an exception thrown by a script's message method is logged and play goes on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static bool deferAwake;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static readonly HashSet<object> held = new HashSet<object>(), pressed = new HashSet<object>(), released = new HashSet<object>();
        static readonly HashSet<object> nextPressed = new HashSet<object>(), nextReleased = new HashSet<object>();
        static float fixedTimeLeft;
        internal static string sceneToLoad;
        /// <summary>Answers that a service gives back on the next frame, not inside the call (a store's).</summary>
        internal static readonly List<Action> nextFrame = new List<Action>();

        /// <summary>Builds the objects of the named scene; set by the program that plays the engine.</summary>
        public static Action<string> BuildScene;

        /// <summary>The build's scene list: a scene's build index is its place here.</summary>
        public static List<string> Scenes = new List<string>();

        /// <summary>Runs one frame of deltaTime seconds of real time.</summary>
        public static void Step(float deltaTime)
        {
            List<Action> answers = nextFrame.ToList();
            nextFrame.Clear();
            answers.ForEach(a => a());
            if (sceneToLoad != null)
            {
                LoadPendingScene();
            }
            pressed.Clear();
            released.Clear();
            pressed.UnionWith(nextPressed);
            released.UnionWith(nextReleased);
            nextPressed.Clear();
            nextReleased.Clear();
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            StartNew();
            fixedTimeLeft += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            // Unlike Unity, which caps the game time one frame may add (Time.maximumDeltaTime) and
            // so the number of FixedUpdate steps it runs, this loop has no cap: a long deltaTime
            // runs as many fixed steps as fit into it.
            while (fixedTimeLeft >= Time.fixedDeltaTime)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                StartNew();
            }
            Time.deltaTime = frameDelta;
            Broadcast("Update");
            Broadcast("LateUpdate");
            foreach (KeyValuePair<Object, float> d in destroyQueue.Where(d => d.Value <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                if (d.Key)
                {
                    d.Key.DestroyNow();
                }
            }
        }

        /// <summary>Runs frames of frameTime seconds until seconds of real time have passed.</summary>
        public static void Run(float seconds, float frameTime = 1f / 60f)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += frameTime)
            {
                Step(frameTime);
            }
        }

        /// <summary>A key or a named button ("AnyStart", "AnyPause") goes down or up before the next frame.</summary>
        public static void Press(object key)
        {
            held.Add(key);
            nextPressed.Add(key);
        }

        public static void Release(object key)
        {
            held.Remove(key);
            nextReleased.Add(key);
        }

        /// <summary>Drops every object and all frame state: a fresh start of the engine (PlayerPrefs stay).</summary>
        public static void Reset()
        {
            foreach (Object o in objects.SelectMany(g => g.components).Concat<Object>(objects).ToList())
            {
                o.destroyed = true;
            }
            objects.Clear();
            destroyQueue.Clear();
            held.Clear();
            nextPressed.Clear();
            nextReleased.Clear();
            sceneToLoad = null;
            nextFrame.Clear();
            fixedTimeLeft = 0f;
            Array.Clear(Physics2D.ignored, 0, Physics2D.ignored.Length);
            Time.timeScale = 1f;
            Time.time = Time.timeSinceLevelLoad = 0f;
            SceneManager.active = new Scene();
        }

        /// <summary>The application quits: OnApplicationQuit on every object, then PlayerPrefs are saved.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static void LoadPendingScene()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
            {
                go.DestroyNow();
            }
            List<GameObject> kept = objects.ToList();
            destroyQueue.Clear();
            Time.timeSinceLevelLoad = 0f;
            SceneManager.active = new Scene { name = name, buildIndex = Scenes.IndexOf(name) };
            Build(() => BuildScene?.Invoke(name));
            foreach (GameObject go in kept)
            {
                foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                {
                    Send(b, "OnLevelWasLoaded", SceneManager.active.buildIndex);
                }
            }
        }

        /// <summary>Makes objects as a scene or prefab load does: Awake runs once all of them exist.</summary>
        public static void Build(Action build)
        {
            bool outer = !deferAwake;
            deferAwake = true;
            build();
            if (outer)
            {
                deferAwake = false;
                foreach (GameObject go in objects.ToList())
                {
                    if (go.activeInHierarchy)
                    {
                        foreach (Component c in go.components.Where(c => !c.awoken).ToList())
                        {
                            Activated(c, true);
                        }
                    }
                }
            }
        }

        internal static GameObject Clone(GameObject source, Action<Transform> place)
        {
            GameObject copy = null;
            Build(() =>
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                copy = CloneTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
                copy.name = source.name + "(Clone)";
                copy.SetActive(source.activeSelf);
                place?.Invoke(copy.transform);
            });
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActive(parent == null || source.activeSelf);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Skip(1))
            {
                map[c] = go.components.FirstOrDefault(x => x.GetType() == c.GetType() && !map.ContainsValue(x)) ?? go.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // the game's own scripts keep their public (serialized) fields; the engine's parts keep all
                    // but MonoBehaviour's started flag, so that a clone gets its own Start
                    if (f.IsPublic || t.Namespace != null && t != typeof(MonoBehaviour))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            return value;
        }

        internal static void Activated(Component c, bool active)
        {
            if (deferAwake || c.destroyed)
            {
                return;
            }
            if (active && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake", null);
            }
            if (!(c is Behaviour b) || b.enabled)
            {
                Send(c, active ? "OnEnable" : "OnDisable", null);
            }
        }

        static void StartNew()
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started).ToList())
            {
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start", null);
                }
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken);
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours().ToList())
            {
                if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
                {
                    Send(b, message, null);
                }
            }
        }

        /// <summary>Calls a behaviour's message method (any access) if it has one.</summary>
        internal static void Send(Component target, string message, object value)
        {
            Type type = target.GetType();
            string key = type.FullName + "." + message;
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(Component); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                }
                methods[key] = method;
            }
            if (method != null)
            {
                try
                {
                    method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException);
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// These are plain writable fields in this stub, whereas in Unity deltaTime,
        /// unscaledDeltaTime, time, timeSinceLevelLoad and frameCount are read-only properties that
        /// only the engine advances; here Host.Step sets them.
        /// </summary>
        public static float deltaTime, unscaledDeltaTime, time, timeSinceLevelLoad;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount;
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return Host.held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Host.pressed.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return Host.released.Contains(key);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return Host.pressed.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return Host.released.Contains(buttonName);
        }

        public static bool anyKeyDown
        {
            get { return Host.pressed.Count > 0; }
        }

        /// <summary>
        /// Always 0 in this stub, unlike Unity, which gives the number of fingers touching the
        /// screen.
        /// </summary>
        public static int touchCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Always false in this stub, while Unity reports whether the device supports touch.
        /// </summary>
        public static bool touchSupported
        {
            get { return false; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        /// <summary>
        /// Writes to the process's error stream in this stub, not to Unity's log and console
        /// window.
        /// </summary>
        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at LinuxPlayer in this stub, whatever machine runs it; Unity reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isShowingSplashScreen
        {
            get { return false; }
        }

        public static void Quit()
        {
            Host.Quit();
        }
    }

    public static class QualitySettings
    {
        public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int level = 3;

        public static int GetQualityLevel()
        {
            return level;
        }

        /// <summary>
        /// applyExpensiveChanges is ignored in this stub, unlike Unity, which uses it to decide
        /// whether costly changes such as anti-aliasing are applied as well.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = Mathf.Clamp(index, 0, names.Length - 1);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable values in this stub; Unity's Screen.width and Screen.height are
        /// read-only and give the actual size of the window.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    /// <summary>Kept in an XML file so that storage survives a restart; Path can be set (tests use their own).</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unlike Unity, which keeps PlayerPrefs in a store that depends on the platform, such as
        /// the Windows registry, this stub keeps them in the XML file at this path, written only by
        /// Save.
        /// </summary>
        public static string Path = System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.xml");
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != Path)
                {
                    loadedFrom = Path;
                    values = File.Exists(Path)
                        ? XElement.Load(Path).Elements().ToDictionary(e => (string)e.Attribute("key"), e => e.Value)
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            new XElement("PlayerPrefs", Values.Select(p => new XElement("pref", new XAttribute("key", p.Key), p.Value))).Save(Path);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene active;

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>The scene loads at the start of the next frame, as in the engine.</summary>
        public static void LoadScene(string sceneName)
        {
            Host.sceneToLoad = sceneName;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(Host.Scenes[sceneBuildIndex]);
        }

        /// <summary>
        /// Unity's LoadSceneAsync returns an AsyncOperation for following the load; this one
        /// returns nothing and loads at the start of the next frame, just as LoadScene does.
        /// </summary>
        public static void LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
        }

        public static void LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
        }
    }
}
