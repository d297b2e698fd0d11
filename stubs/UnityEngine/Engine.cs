// Stands in for the Unity player's loop and its services (time, input, scenes, application, JSON): Unity itself can't run here.
// The host builds its scenes with SceneManager.AddScene, then plays them with Engine.Frame or Engine.Play.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1 / 30f;
        const float FixedTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool building;
        static float fixedTime;

        public static void Play(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            Time.unscaledDeltaTime = FrameTime;
            float delta = FrameTime * Time.timeScale;
            Time.time += delta;
            Time.timeSinceLevelLoad += delta;
            Input.NextFrame();
            SceneManager.Advance();
            foreach (Behaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            for (fixedTime += delta; fixedTime >= FixedTime; fixedTime -= FixedTime) Each("FixedUpdate");
            Each("Update");
            Resume(false);
            foreach (var call in invokes.Where(i => i.due <= Time.time).ToArray())
            {
                invokes.Remove(call);
                if (call.owner) Send(call.owner, call.method);
            }
            Each("LateUpdate");
            Resume(true);
        }

        internal static Behaviour[] Behaviours() => Object.FindObjectsOfType<Behaviour>().Where(b => b.enabled).ToArray();

        static void Each(string message)
        {
            foreach (Behaviour b in Behaviours())
                if (b.started && b && b.enabled && b.gameObject.activeInHierarchy) Send(b, message);
        }

        // resumes the coroutines that wait for the next frame, or for the end of this one
        static void Resume(bool endOfFrame)
        {
            foreach (var r in routines.Where(r => r.routine.Current is WaitForEndOfFrame == endOfFrame).ToArray())
            {
                routines.Remove(r);
                // A coroutine here keeps running after its GameObject is deactivated; only a
                // destroyed owner drops it. Unity stops the coroutines of a deactivated
                // GameObject.
                if (r.owner) Step(r.owner, r.routine);
            }
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add((owner, routine));
        }

        internal static void Wake(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) Wake(c);
            foreach (Transform child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf) Wake(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (building) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled) Send(c, "OnEnable");
        }

        // calls a message method by name, private ones too, as Unity does
        internal static void Send(Component c, string name, params object[] args)
        {
            var key = (c.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo method))
                methods[key] = method = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
            method?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
    }

    /// <summary>
    /// Only two key codes, where Unity's KeyCode names every key. Enum.Parse of any other name
    /// throws here.
    /// </summary>
    public enum KeyCode { None, Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        // the host's part: the key goes down in the next frame
        public static void PressKey(KeyCode key) => pressed.Add(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
    }

    public static class Application
    {
        /// <summary>
        /// Settable here; in Unity, persistentDataPath is read-only.
        /// </summary>
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity3d", "Game");

        public static int loadedLevel => SceneManager.GetActiveScene().buildIndex;

        // there is no browser here: the address is printed
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Public properties are written too here, unlike Unity's JsonUtility, which writes only
        /// serializable fields.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active;
        static AsyncOperation loading;
        static int loadingIndex;

        public static int sceneCountInBuildSettings => scenes.Count;

        // the host's part: its scenes in build order, each with the code that builds it
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        public static Scene GetActiveScene() => active;

        public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(scenes.FindIndex(s => s.name == name));

        public static AsyncOperation LoadSceneAsync(int index)
        {
            loadingIndex = index;
            return loading = new AsyncOperation();
        }

        // a load takes a few frames, then the old scene goes and the new one is built and woken
        internal static void Advance()
        {
            if (loading == null || (loading.progress += 0.25f) < 1) return;
            AsyncOperation done = loading;
            loading = null;
            foreach (GameObject g in Engine.objects.ToArray()) Object.Destroy(g);
            Engine.building = true;
            scenes[loadingIndex].build();
            Engine.building = false;
            active = new Scene { name = scenes[loadingIndex].name, buildIndex = loadingIndex };
            Time.timeSinceLevelLoad = 0;
            foreach (GameObject g in Engine.objects.Where(g => g.transform.parent == null).ToArray())
                if (g.activeSelf) Engine.Wake(g);
            foreach (Behaviour b in Engine.Behaviours()) Engine.Send(b, "OnLevelWasLoaded", loadingIndex);
            done.isDone = true;
        }
    }
}
