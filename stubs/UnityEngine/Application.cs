// Stand-in for Unity's engine API (UnityEngine): application and device settings (settable by the host), the game
// clock, PlayerPrefs kept in memory, and Debug printing to standard output.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine;

public static class Application
{
    public static SystemLanguage systemLanguage;
    public static string bundleIdentifier;
    public static NetworkReachability internetReachability;
    public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistent");
    // Every URL given to OpenURL, in order.
    public static List<string> openedUrls = new();

    static Application() => Defaults();

    public static void OpenURL(string url)
    {
        openedUrls.Add(url);
        Host.Print("[url] " + url);
    }

    public static void LoadLevel(string name) => Host.RequestLoad(name);

    internal static void Defaults()
    {
        systemLanguage = SystemLanguage.English;
        bundleIdentifier = "com.kauf.salon";
        internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        openedUrls.Clear();
    }
}

public static class SystemInfo
{
    public static DeviceType deviceType = DeviceType.Desktop;
}

public static class Time
{
    /// <summary>
    /// A fixed step of 1 / frameRate (1/60 s by default) in this stub, unlike Unity, where it is
    /// the measured length of the last frame.
    /// </summary>
    public static float deltaTime => 1f / Host.frameRate;
    public static float time => (float)Host.clock;
    /// <summary>
    /// The game clock in this stub, unlike Unity, where it is real time since startup.
    /// </summary>
    public static float realtimeSinceStartup => (float)Host.clock;
}

public static class PlayerPrefs
{
    // int, float or string values, in memory for the run.
    public static Dictionary<string, object> values = new();

    public static void SetInt(string key, int value) => values[key] = value;
    public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
    public static void SetFloat(string key, float value) => values[key] = value;
    public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
    public static void SetString(string key, string value) => values[key] = value ?? "";
    public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
    /// <summary>
    /// Writes nothing in this stub, as the values stay in memory; Unity saves them to disk.
    /// </summary>
    public static void Save() { }
}

public static class Debug
{
    public static void Log(string message) => Host.Print(message);
}

public enum DeviceType { Unknown, Handheld, Console, Desktop }

public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

public enum SystemLanguage
{
    Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
    Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
    Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
    Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
}
