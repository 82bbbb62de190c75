// Stand-ins for Unity's platform services: Time, Input (fed by the host), Screen, Application,
// Debug (to standard output), PlayerPrefs (kept in a file), JsonUtility, and the Android bridge
// (a plain stand-in for the device: its package name comes from a setting, billing answers nothing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => Engine.FrameTime;
        public static int frameCount => Engine.frameCount;
    }

    public static class Input
    {
        static Vector3 s_MousePosition;
        static bool s_Mouse, s_MouseBefore;
        static readonly HashSet<string> s_Keys = new HashSet<string>();

        public static Vector3 mousePosition => s_MousePosition;
        /// <summary>
        /// Only button 0 is simulated, so every other button always reads as up, unlike Unity,
        /// which also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_Mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Mouse && !s_MouseBefore;
        public static bool GetMouseButtonUp(int button) => button == 0 && !s_Mouse && s_MouseBefore;
        /// <summary>
        /// An unknown key name simply reads as not held, unlike Unity, which throws an
        /// ArgumentException for a name it does not know.
        /// </summary>
        public static bool GetKey(string name) => s_Keys.Contains(name);

        /// <summary>The host's hook: where the mouse (or the one finger) is, and whether it is down.</summary>
        public static void SimulateMouse(Vector3 screenPosition, bool down)
        {
            s_MousePosition = screenPosition;
            s_Mouse = down;
        }

        /// <summary>The host's hook: holds a key down or lets it go.</summary>
        public static void SimulateKey(string name, bool down)
        {
            if (down) s_Keys.Add(name); else s_Keys.Remove(name);
        }

        internal static void EndFrame() => s_MouseBefore = s_Mouse;

        internal static void Reset()
        {
            s_Mouse = s_MouseBefore = false;
            s_MousePosition = Vector3.zero;
            s_Keys.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The host can set width and height here, while in Unity they are read-only and follow the
        /// real display.
        /// </summary>
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static float dpi { get; set; } = 160f;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>The stand-in is the Android device (see AndroidJavaObject).</summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>
        /// Only logs the address, where Unity opens it in the device's browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log($"[device] open URL {url}");

        internal static void Log(string message, string stack, LogType type)
        {
            Console.Out.WriteLine(type == LogType.Log ? message : $"{type}: {message}");
            logMessageReceived?.Invoke(message, stack, type);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// The stack trace passed to listeners is always empty for these calls, where Unity can
        /// supply the caller's stack.
        /// </summary>
        public static void Log(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Log);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Warning);
        public static void LogError(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Error);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) =>
            Application.Log($"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "", LogType.Exception);
        public static void Break() => Log("[debug] Break");
    }

    /// <summary>Kept in a JSON file, so that the values survive a restart. FilePath is a setting
    /// (environment variable TOWN_PREFS); tests point it at their own file.</summary>
    public static class PlayerPrefs
    {
        static string s_Path = Environment.GetEnvironmentVariable("TOWN_PREFS") ?? "playerprefs.json";
        static Dictionary<string, JsonElement> s_Values;

        public static string FilePath
        {
            get => s_Path;
            set { s_Path = value; Reload(); }
        }

        /// <summary>Drops the values read so far, so the next read takes them from the file afresh.</summary>
        internal static void Reload() => s_Values = null;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values == null)
                    s_Values = File.Exists(s_Path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(s_Path))
                        : new Dictionary<string, JsonElement>();
                return s_Values;
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Each set writes the whole file straight away, while Unity keeps changes in memory
            // until Save or quitting.
            Save();
        }

        public static void Save()
        {
            if (s_Values == null) return;
            string dir = Path.GetDirectoryName(Path.GetFullPath(s_Path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(s_Path, JsonSerializer.Serialize(s_Values));
        }
    }

    /// <summary>Unity's field serialisation to JSON: public and [SerializeField] fields, compact.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            var sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        /// <summary>Fills a new T's serialized fields of plain types from a JSON object.</summary>
        public static T FromJson<T>(string json)
        {
            var result = (T)Activator.CreateInstance(typeof(T), true);
            using var doc = JsonDocument.Parse(json);
            foreach (var f in SerializedFields(typeof(T)))
            {
                if (!doc.RootElement.TryGetProperty(f.Name, out var v) || v.ValueKind == JsonValueKind.Null) continue;
                Type t = f.FieldType;
                object value = t == typeof(string) ? (v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText())
                    : t == typeof(bool) ? v.GetBoolean()
                    : t.IsEnum ? Enum.ToObject(t, v.GetInt64())
                    : Convert.ChangeType(v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
                f.SetValue(result, value);
            }
            return result;
        }

        static void Write(StringBuilder sb, object value)
        {
            switch (value)
            {
                // A null string field is written as null here, while Unity writes it as an empty
                // string.
                case null: sb.Append("null"); return;
                case string s: sb.Append(JsonSerializer.Serialize(s, s_Options)); return;
                case bool b: sb.Append(b ? "true" : "false"); return;
                case float f: sb.Append(f.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); return;
                case double d: sb.Append(d.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); return;
                case Enum e: sb.Append(Convert.ToInt64(e)); return;
                case IConvertible c when value.GetType().IsPrimitive: sb.Append(Convert.ToString(c, System.Globalization.CultureInfo.InvariantCulture)); return;
                // A bare list or array given to ToJson is written as a JSON array here, whereas
                // Unity writes {} for it at the top level.
                case IList list:
                    sb.Append('[');
                    for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); Write(sb, list[i]); }
                    sb.Append(']');
                    return;
            }
            sb.Append('{');
            bool first = true;
            foreach (var f in SerializedFields(value.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                sb.Append('"').Append(f.Name).Append("\":");
                Write(sb, f.GetValue(value));
            }
            sb.Append('}');
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)) yield return f;
        }

        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
        {
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };
    }

    /// <summary>Stand-in for the device's Java side. The package name is a setting (environment
    /// variable TOWN_PACKAGE); every other call, billing among them, is logged and answers nothing.</summary>
    public class AndroidJavaObject
    {
        public static string PackageName = Environment.GetEnvironmentVariable("TOWN_PACKAGE") ?? "com.kids.town";

        readonly object m_Value;

        public AndroidJavaObject(string className, params object[] args) { m_Value = className; }

        AndroidJavaObject(object value) { m_Value = value; }

        static AndroidJavaObject Wrap(object value) => new AndroidJavaObject(value);

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (fieldName == "currentActivity" && typeof(FieldType) == typeof(AndroidJavaObject))
                return (FieldType)(object)Wrap("activity");
            Debug.Log($"[device] {m_Value}.{fieldName}");
            return default;
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            object result = null;
            if (methodName == "getPackageName") result = Wrap(PackageName);
            else if (methodName == "toString") result = m_Value?.ToString();
            else Debug.Log($"[device] {m_Value}.{methodName}({string.Join(", ", args)}) has no answer");
            return result is ReturnType r ? r : default;
        }

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
