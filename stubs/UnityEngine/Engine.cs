// Stand-in for the Unity engine (UnityEngine): the frame loop that the host part runs, time,
// input, cursor, coroutines and the WWW web request. Not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    /// <summary>What the engine does between the host's frames; the host gives the step.</summary>
    public static class Engine
    {
        internal static bool started;
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();

        /// <summary>Empties the scene and resets time, input, cursor and quitting, for a new run.</summary>
        public static void Clear()
        {
            GameObject.all.Clear();
            destroyQueue.Clear();
            started = false;
            Time.time = 0;
            Time.frameCount = 0;
            Input.Clear();
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            Application.quitRequested = false;
        }

        static List<Behaviour> Behaviours() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList();

        static void Call(string message)
        {
            foreach (var b in Behaviours())
                if (b.started && b.isActiveAndEnabled) b.Send(message);
        }

        public static void Frame(float step)
        {
            Time.deltaTime = step;
            Time.time += step;
            Time.frameCount++;
            if (!started)
            {
                started = true;
                foreach (var b in Behaviours()) b.ActiveChanged(true);
            }
            foreach (var b in Behaviours())
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    b.Send("Start");
                }
            // Called once per frame with the frame's step, unlike Unity, which runs FixedUpdate on
            // its own fixed timestep, zero or more times per frame.
            Call("FixedUpdate");
            Call("Update");
            foreach (var b in GameObject.all.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>())) b.RunCoroutines();
            Call("LateUpdate");
            foreach (var go in destroyQueue.ToArray()) Remove(go);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        static void Remove(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) Remove(child.gameObject);
            go.destroyed = true;
            go.transform.SetParent(null);
            GameObject.all.Remove(go);
        }

        /// <summary>The window gains or loses focus: OnApplicationFocus goes to every active script.</summary>
        public static void Focus(bool focus)
        {
            foreach (var b in Behaviours()) b.Send("OnApplicationFocus", focus);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static int frameCount;
    }

    public enum KeyCode { Escape, R }

    /// <summary>The device stand-in: the host sets what is held before each frame.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static readonly HashSet<int> mouseButtons = new HashSet<int>();
        public static readonly HashSet<string> buttons = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        static readonly HashSet<int> lastMouseButtons = new HashSet<int>();
        static readonly HashSet<string> lastButtons = new HashSet<string>();

        /// <summary>Releases everything that is held.</summary>
        public static void Release()
        {
            keys.Clear();
            mouseButtons.Clear();
            buttons.Clear();
            axes.Clear();
        }

        internal static void Clear()
        {
            Release();
            EndFrame();
        }

        internal static void EndFrame()
        {
            lastKeys.Clear();
            lastKeys.UnionWith(keys);
            lastMouseButtons.Clear();
            lastMouseButtons.UnionWith(mouseButtons);
            lastButtons.Clear();
            lastButtons.UnionWith(buttons);
        }

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetButtonDown(string name) => buttons.Contains(name) && !lastButtons.Contains(name);
        public static bool GetMouseButton(int button) => mouseButtons.Contains(button);
        public static bool GetMouseButtonDown(int button) => mouseButtons.Contains(button) && !lastMouseButtons.Contains(button);
        public static bool GetMouseButtonUp(int button) => !mouseButtons.Contains(button) && lastMouseButtons.Contains(button);
        /// <summary>
        /// Returns the held value at once with no smoothing, and 0 for an unknown name; Unity
        /// smooths GetAxis and throws an ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
        public static float GetAxisRaw(string name) => GetAxis(name);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host ends the run.</summary>
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception e) => Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        object wait;
        float since;
        int frame;

        /// <summary>Runs to the next yield; false when the routine has ended or failed.</summary>
        internal bool Step()
        {
            try
            {
                if (!routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            wait = routine.Current;
            since = Time.time;
            frame = Time.frameCount;
            return true;
        }

        internal bool Ready()
        {
            if (Time.frameCount <= frame) return false;
            if (wait is WaitForSeconds w) return Time.time - since >= w.seconds - 1e-4f;
            if (wait is WWW www) return www.isDone;
            return true;
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    /// <summary>
    /// Posts the form through HttpClient, which follows the standard http_proxy setting. The post is
    /// sent at once, so the request is done when the constructor returns.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        public bool isDone { get; private set; }
        public string text { get; private set; } = "";

        public WWW(string url, WWWForm form)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) };
                using var response = client.Send(request);
                text = response.Content.ReadAsStringAsync().Result;
            }
            catch (Exception) { }
            isDone = true;
        }
    }
}
