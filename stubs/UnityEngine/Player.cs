// Stand-in for the Unity engine's player services: Time, Input, Screen, Application, Debug, PlayerPrefs, Resources,
// scene loading and the script attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum TouchPhase { Began, Moved, Ended, Canceled }

    public enum KeyCode { Escape }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// Set by the host each frame through Engine.
    /// </summary>
    public static class Input
    {
        public static int touchCount { get { return Engine.Touches.Length; } }
        public static Touch[] touches { get { return Engine.Touches; } }
        public static Vector3 mousePosition { get { return Engine.MousePosition; } }

        public static Touch GetTouch(int index) { return Engine.Touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return Engine.KeysDown.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked here; Unity also reports the right and middle buttons, which
        /// this stub always gives as false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.MouseDown; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size that tests can set, whereas in Unity Screen.width and height are
        /// read-only and report the real screen.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public enum SystemLanguage { English, Unknown }

    public static class Application
    {
        public static int targetFrameRate = -1;
        static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");

        /// <summary>
        /// Set by the host; the folder is there whenever it is asked for.
        /// </summary>
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(dataPath).FullName; }
            set { dataPath = value; }
        }
        /// <summary>
        /// Always Android in this stub, unlike Unity, which reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Maps only English, and every other culture gives Unknown, whereas Unity's
                // SystemLanguage names many languages.
                string english = CultureInfo.CurrentUICulture.Parent.EnglishName;
                return Enum.TryParse(english, out SystemLanguage lang) ? lang : SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url)
        {
            // Prints the address instead of opening it as Unity does.
            Engine.Print("OpenURL: " + url);
        }

        /// <summary>
        /// Ends the frame loop; the prefs are written.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.Quitting = true;
            Engine.Print("Application.Quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(Convert.ToString(message, CultureInfo.InvariantCulture)); }
        public static void LogError(object message) { Engine.Print("Error: " + message); }
    }

    /// <summary>
    /// Kept in a file under persistentDataPath, written by Save and at quit.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        /// <summary>
        /// Forgets what was read, so the next call reads the file again (as a new run of the program would).
        /// </summary>
        public static void Reload() { values = null; }

        static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : 0;
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : "";
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// Nothing is shipped: a material is a blank placeholder named after the path.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            // Only materials are made here, and any other type gives null, whereas Unity loads the
            // asset from a Resources folder.
            if (!loaded.TryGetValue(path, out Object asset) && typeof(T) == typeof(Material))
                loaded[path] = asset = new Material(Shader.Find("Standard")) { name = path };
            return asset as T;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        readonly int scene;
        public bool allowSceneActivation = true;
        public float progress { get; private set; }

        internal AsyncOperation(int scene)
        {
            this.scene = scene;
        }

        /// <summary>
        /// Loading takes a few frames; progress stays under 0.9 until activation is allowed.
        /// </summary>
        internal void Tick()
        {
            progress = Math.Min(0.9f, progress + 0.3f);
            if (progress >= 0.9f && allowSceneActivation)
            {
                Engine.pendingAsync = null;
                Engine.LoadScene(scene);
                progress = 1;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped, unlike Unity's RangeAttribute, which keeps them as min and max.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public int buildIndex;
        public string name { get { return Engine.SceneName(buildIndex); } }
    }

    public static class SceneManager
    {
        internal static int active;

        public static Scene GetActiveScene() { return new Scene { buildIndex = active }; }

        /// <summary>
        /// The load happens at the end of the frame.
        /// </summary>
        public static void LoadScene(int index)
        {
            Engine.pendingScene = index;
        }

        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.pendingAsync = new AsyncOperation(index);
            return Engine.pendingAsync;
        }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            return LoadSceneAsync(Engine.SceneIndex(name), mode);
        }
    }
}
