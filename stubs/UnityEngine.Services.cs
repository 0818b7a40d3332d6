// Stands in for Unity's services: Application, Screen, Debug, Resources, TextAsset, JsonUtility, PlayerPrefs, WWW, WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Application
    {
        static string persistent;
        // The program's folder, where Resources/ is copied.
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string persistentDataPath
        {
            get => persistent ?? Path.Combine(dataPath, "PersistentData");
            set { persistent = value; PlayerPrefs.Drop(); }
        }
        public static int targetFrameRate = -1;
        public static void Quit() => EngineHost.QuitRequested = true;
        /// <summary>
        /// Only prints the address, where Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 here; Unity reports the actual screen or window size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1, SystemSetting = -2;
    }

    public static class Debug
    {
        /// <summary>
        /// Always false here, whereas Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.Out.WriteLine("Exception: " + e);
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        // An object the host registered under the path, else dataPath/Resources/path.json as a TextAsset, else null.
        public static Object Load(string path)
        {
            if (EngineHost.resources.TryGetValue(path, out var o) && o != null) return o;
            var file = Path.Combine(Application.dataPath, "Resources", path + ".json");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }

    }

    public static class JsonUtility
    {
        /// <summary>
        /// Public properties with setters are written and read too, which Unity's JsonUtility never
        /// does, since it handles fields only.
        /// </summary>
        static readonly JsonSerializerOptions plain = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions(plain) { WriteIndented = true };
        public static string ToJson(object obj, bool prettyPrint = false) => JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, plain);
    }

    // Keys live in persistentDataPath/playerprefs.json: read on first use, written on each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, int> D => data ?? (data = File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>());
        internal static void Drop() => data = null;

        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) { D[key] = value; Save(); }
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteAll() { D.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(D));
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    // A real HTTP POST of the form, in the background, with a 10 s timeout.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool done;
        public bool isDone => done;
        public string text { get; private set; }
        public string error { get; private set; }
        public override bool keepWaiting => !done;

        public WWW(string url, WWWForm form)
        {
            Task.Run(async () =>
            {
                try
                {
                    var r = await http.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    text = await r.Content.ReadAsStringAsync();
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { error = e.Message; }
                done = true;
            });
        }

        public void Dispose() { }
    }
}
