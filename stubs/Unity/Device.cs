// Stand-in for Unity (UnityEngine): the device — Application, Screen, SystemInfo, PlayerPrefs, AndroidJavaClass/AndroidJavaObject, whose calls that hand work to the device are printed and never answered — and the settings that tie it to this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Settings of the stand-in device, one JSON file named by the environment variable GAME_SETTINGS
    /// (default: game.settings.json in the working directory; a missing file means all defaults).
    /// Tests may instead assign <see cref="Current"/> (or call <see cref="Load"/>) before running.
    /// <code>
    /// { "Hosts": { "www.game-api.example": "127.0.0.1:8080", "www.game-portal.example": "127.0.0.1:8080" },
    ///   "ApiHost": null, "ChannelType": "TapTap", "VersionCode": 1, "VersionName": "1.0" }
    /// </code>
    /// Hosts: each named host is reached as plain http on the given loopback address:port; a request to
    /// any other host that is not loopback fails as a network error and is never sent.
    /// ApiHost, ChannelType, VersionCode, VersionName: what the device answers to GetApiHost, GetChannelType,
    /// GetVersionCode, GetVersionName (a null answer fails the call, as on an older device build); it also answers no to
    /// TryGetPendingAward and joinQQGroup, and every other call that must answer fails, as off a device.
    /// </summary>
    public class StandInSettings
    {
        public Dictionary<string, string> Hosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string ApiHost, ChannelType = "TapTap", VersionName = "1.0";
        public int VersionCode = 1;

        public static StandInSettings Current = Load(Environment.GetEnvironmentVariable("GAME_SETTINGS") ?? "game.settings.json");
        public static StandInSettings Load(string path) =>
            File.Exists(path) ? JsonConvert.DeserializeObject<StandInSettings>(File.ReadAllText(path)) : new StandInSettings();

        /// <summary>Where a request for host:port goes on this machine, or null when it must not be sent.</summary>
        public string MapHost(string host, int port)
        {
            var to = Hosts.TryGetValue(host, out var mapped) ? mapped : host + ":" + port;
            var h = to.Substring(0, to.LastIndexOf(':') < 0 ? to.Length : to.LastIndexOf(':'));
            return h == "localhost" || (IPAddress.TryParse(h.Trim('[', ']'), out var ip) && IPAddress.IsLoopback(ip)) ? to : null;
        }

        internal object Answer(string method) => method switch
        {
            "GetApiHost" => ApiHost,
            "GetChannelType" => ChannelType,
            "GetVersionCode" => VersionCode,
            "GetVersionName" => VersionName,
            "TryGetPendingAward" => false, // no rewarded ad ever plays here, so none is pending
            "joinQQGroup" => false, // no QQ app here to join with
            _ => null
        };
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static bool isPlaying => true;
        public static int targetFrameRate = -1;
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
    public static class Screen { public static int sleepTimeout = SleepTimeout.SystemSetting; }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in " + Environment.OSVersion.Platform;
        /// <summary>Stable for this machine and user, as a device id is stable for a device.</summary>
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
    }

    /// <summary>Kept in a JSON file at <see cref="Path"/> and written on every change, so values survive a restart.</summary>
    public static class PlayerPrefs
    {
        static string path = "playerprefs.json";
        static Dictionary<string, object> values;
        public static string Path { get => path; set { path = value; values = null; } }
        static Dictionary<string, object> Values => values ??= File.Exists(path)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) : new Dictionary<string, object>();
        static void Set(string key, object v) { Values[key] = v; Save(); }
        public static void Save() => File.WriteAllText(path, JsonConvert.SerializeObject(Values, Formatting.Indented));
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is double d ? (float)d : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, (long)value);
        public static void SetFloat(string key, float value) => Set(key, (double)value);
        public static void SetString(string key, string value) => Set(key, value);
    }

    /// <summary>
    /// The Android side off a device: a call that hands work to the device (pay, ads, login, toast, update, ...) is taken
    /// and printed as "device: Name(args)", and nothing ever comes back from it: no payment, no watched ad, no sign-in.
    /// A call that must answer answers only the device queries listed in <see cref="StandInSettings"/>; any other
    /// throws, as it does where there is no device.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) => this.className = className;
        public void Call(string methodName, params object[] args) => Console.WriteLine($"device: {methodName}({string.Join(", ", args)})");
        public T Call<T>(string methodName, params object[] args)
        {
            var answer = StandInSettings.Current.Answer(methodName);
            if (answer == null) throw Missing(methodName);
            return (T)Convert.ChangeType(answer, typeof(T));
        }
        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("android.app.Activity");
            throw Missing(fieldName);
        }
        Exception Missing(string member) => new Exception($"{className}.{member}: not available off an Android device");
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
