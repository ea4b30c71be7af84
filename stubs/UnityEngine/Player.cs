// Stand-in for the engine's player services: Input (set by the host), Screen, Application (paths
// from settings, a desktop player), the immediate-mode GUI (labels and buttons listed for the host's
// screen), JsonUtility (handed on to Newtonsoft.Json), WWW (a real HTTP GET) and the Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum KeyCode { None, Escape, Space, Return, Backspace, Tab }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The player's input, as the host sets it: one mouse pointer and keys pressed for one frame.</summary>
    public static class Input
    {
        private static bool held, down, up;
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        public static bool mousePresent => true;
        public static Touch[] touches => new Touch[0];

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>Moves the pointer; a change of the button state counts as down or up for the next frame.</summary>
        public static void SetPointer(Vector2 position, bool pressed)
        {
            mousePosition = position;
            if (pressed && !held) down = true;
            if (!pressed && held) up = true;
            held = pressed;
        }

        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        internal static void EndFrame()
        {
            down = up = false;
            keysDown.Clear();
        }

        internal static void Reset() { held = false; EndFrame(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public static class Application
    {
        /// <summary>A desktop player unless a test asks for another platform.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate = -1;
        public static readonly List<string> openedUrls = new List<string>();

        /// <summary>GAME_PERSISTENT_DATA_PATH, or a folder in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = System.Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "fleets");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>GAME_DATA_PATH, or the project's src/ folder found above the running program.</summary>
        public static string dataPath
        {
            get
            {
                var path = System.Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (!string.IsNullOrEmpty(path)) return path;
                for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                    if (File.Exists(Path.Combine(dir.FullName, "src", "Game.csproj")))
                        return Path.Combine(dir.FullName, "src");
                return Path.Combine(Directory.GetCurrentDirectory(), "src");
            }
        }

        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit");
            Engine.quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Console.WriteLine("OpenURL " + url);
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize = 14;
        public GUIStyleState normal = new GUIStyleState();
        /// <summary>A size from the text length and font size, as a monospaced font would give.</summary>
        public Vector2 CalcSize(GUIContent content) => new Vector2((content.text ?? "").Length * fontSize * 0.6f + 8, fontSize * 1.5f);
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle box = new GUIStyle();
    }

    /// <summary>Immediate-mode GUI: what OnGUI draws is listed for the host's screen; a button is clicked by the host by its label.</summary>
    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        private static List<string> drawing = new List<string>();
        private static string click;
        /// <summary>What the last frame's OnGUI drew: labels, boxes and buttons.</summary>
        public static IReadOnlyList<string> drawn { get; private set; } = new List<string>();

        /// <summary>Clicks the button with this label during the next frame's OnGUI.</summary>
        public static void Click(string label) { click = label; }

        internal static void BeginFrame() { drawing = new List<string>(); }
        internal static void EndFrame() { drawn = drawing; click = null; }

        public static void Label(Rect position, string text) { drawing.Add("label: " + text); }
        public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }
        public static void Box(Rect position, string text) { if (!string.IsNullOrEmpty(text)) drawing.Add("box: " + text); }

        public static bool Button(Rect position, string text)
        {
            drawing.Add("button: " + text);
            if (click != text) return false;
            click = null;
            return true;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        public static string ToJson(object obj) => Newtonsoft.Json.JsonConvert.SerializeObject(obj);
    }

    /// <summary>A real HTTP GET, made in the background; the process's web proxy setting applies.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private volatile bool done;
        public WWW(string url)
        {
            this.url = url;
            Task.Run(() =>
            {
                try
                {
                    using (var client = new WebClient()) text = client.DownloadString(url);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                finally
                {
                    done = true;
                }
            });
        }
        public string url { get; }
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public bool isDone => done;
        public override bool keepWaiting => !done;
        public void Dispose() { }
    }

    /// <summary>The Android bridge: there is no Java VM on this desktop player, so it cannot be made.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw new PlatformNotSupportedException("no Android runtime on this player"); }
        public T GetStatic<T>(string fieldName) => throw new PlatformNotSupportedException();
        public void Call(string methodName, params object[] args) => throw new PlatformNotSupportedException();
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
