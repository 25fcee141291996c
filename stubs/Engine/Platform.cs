// Stand-in for the Unity engine's platform services: application paths, PlayerPrefs, JSON, input,
// WWW requests, scene loading and the Social API.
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
        public static string identifier => "com.example.arena";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath => Directory.CreateDirectory(Engine.dataPath).FullName;
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, int> Values => values ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();

        public static int GetInt(string key) => Values.TryGetValue(key, out int v) ? v : 0;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>Fed by the start from what the player types.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) keys.Add(key); else keys.Remove(key);
        }
    }

    /// <summary>A real HTTP GET. GAME_WWW_HOST replaces the URL's scheme and host; without it the
    /// request fails as offline and nothing leaves the machine.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<string> request;

        public WWW(string url)
        {
            if (!string.IsNullOrEmpty(Engine.wwwHost)) request = client.GetStringAsync(new Uri(new Uri(Engine.wwwHost), new Uri(url).PathAndQuery));
        }

        public bool isDone => request == null || request.IsCompleted;
        public override bool keepWaiting => !isDone;
        public string error => request == null ? "offline: no GAME_WWW_HOST set" : request.IsFaulted ? request.Exception.InnerException.Message : request.IsCanceled ? "timed out" : null;
        public string text => request != null && request.IsCompletedSuccessfully ? request.Result : "";
        /// <summary>Nothing native is held here: the request is left to the garbage collector.</summary>
        public void Dispose() { }
    }

    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; set; } = new SocialPlatforms.LocalPlatform();
        public static SocialPlatforms.ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }

    /// <summary>The platform before any other is activated: there is no game service, so nobody signs in.</summary>
    internal class LocalPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated => false;
        public void Authenticate(Action<bool> callback) => callback(false);
        public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
        public void ShowLeaderboardUI() => Debug.Log("Leaderboards: not signed in");
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.sceneIndex };
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        /// <summary>Fed by the start from what the player types.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;
    }
}
