// Stand-in for the Google Play Games plugin: no game service is reached. Signing in always
// succeeds, saved games are files under persistentDataPath/PlayGames so that they last between
// runs, and leaderboards keep the best score reported to each in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser, ISavedGameClient
    {
        internal static PlayGamesPlatform instance;
        bool signedIn, savedGames;
        readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform { savedGames = configuration.savedGames };
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;
        public bool authenticated => signedIn;
        public ISavedGameClient SavedGame => savedGames ? this : null;

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            Debug.Log("Play Games: signed in");
            callback(true);
        }

        public void SignOut()
        {
            signedIn = false;
            Debug.Log("Play Games: signed out");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn) best[board] = Math.Max(score, best.TryGetValue(board, out long b) ? b : long.MinValue);
            callback(signedIn);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboards: " + (best.Count == 0 ? "no scores" : string.Join(", ", best.Select(b => b.Key + " " + b.Value))));
        }

        static string PathOf(ISavedGameMetadata game) => Path.Combine(Application.persistentDataPath, "PlayGames", game.Filename);

        /// <summary>
        /// The conflict callback, data source and prefetch flag are ignored here, and a signed-in
        /// open always succeeds; the Play Games plugin can instead report a conflict through the
        /// callback.
        /// </summary>
        public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            completedCallback(signedIn ? SavedGameRequestStatus.Success : SavedGameRequestStatus.AuthenticationError, new Metadata { Filename = filename });
        }

        /// <summary>
        /// The metadata update is ignored and the file is written at once, with the callback run
        /// before this returns; in the plugin the commit goes to the cloud service and completes
        /// later.
        /// </summary>
        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PathOf(metadata)));
            File.WriteAllBytes(PathOf(metadata), updatedBinaryData);
            Debug.Log("Play Games: saved game '" + metadata.Filename + "' written");
            callback(SavedGameRequestStatus.Success, metadata);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            completedCallback(SavedGameRequestStatus.Success, File.Exists(PathOf(metadata)) ? File.ReadAllBytes(PathOf(metadata)) : new byte[0]);
        }

        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

    public class PlayGamesClientConfiguration
    {
        internal bool savedGames;

        public class Builder
        {
            bool savedGames;
            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration { savedGames = savedGames };
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public interface IConflictResolver { }

    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

    public interface ISavedGameClient
    {
        void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
    }

    public struct SavedGameMetadataUpdate
    {
        public struct Builder
        {
            public SavedGameMetadataUpdate Build() => new SavedGameMetadataUpdate();
        }
    }
}
