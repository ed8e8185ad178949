// Stand-in for the Play Games plugin and service: sign-in, achievements, leaderboards and saved
// games. Saved games are files in the folder that CLOUD_SAVES names (in memory when it is unset);
// a second copy "<name>.unmerged" is a conflict that the game's conflict callback resolves.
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
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance;
        readonly HashSet<string> unlocked = new HashSet<string>();
        readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        bool signedIn;

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());
        public ISavedGameClient SavedGame { get; } = new CloudSaves();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => _ = Instance;

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;
        public bool authenticated => signedIn;

        /// <summary>
        /// Sign-in always succeeds here, sets the signed-in flag and answers true at once, where
        /// the real plugin runs a sign-in flow that can fail or be cancelled.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (signedIn && progress >= 100.0)
            {
                unlocked.Add(achievementID);
                Debug.Log("achievement " + achievementID);
            }
            callback(signedIn);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn)
            {
                if (!bestScores.TryGetValue(board, out long best) || score > best) bestScores[board] = score;
                Debug.Log("score " + board + " " + score);
            }
            callback(signedIn);
        }

        /// <summary>
        /// Only logs the unlocked achievement IDs in sorted order instead of opening the
        /// achievements screen.
        /// </summary>
        public void ShowAchievementsUI() => Debug.Log("achievements: " + string.Join(", ", unlocked.OrderBy(a => a)));

        /// <summary>
        /// Only logs each board with its best score, sorted by board name, instead of opening the
        /// leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI() => Debug.Log("leaderboards: " + string.Join(", ", bestScores.OrderBy(b => b.Key).Select(b => b.Key + " " + b.Value)));

        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
        }

        class Resolver : IConflictResolver
        {
            public ISavedGameMetadata chosen;
            public void ChooseMetadata(ISavedGameMetadata chosenMetadata) => chosen = chosenMetadata;
        }

        class CloudSaves : ISavedGameClient
        {
            readonly Dictionary<string, byte[]> memory = new Dictionary<string, byte[]>();

            static string Folder => Environment.GetEnvironmentVariable("CLOUD_SAVES");

            byte[] Read(string name)
            {
                if (string.IsNullOrEmpty(Folder)) return memory.TryGetValue(name, out byte[] m) ? m : null;
                string path = Path.Combine(Folder, name);
                return File.Exists(path) ? File.ReadAllBytes(path) : null;
            }

            void Write(string name, byte[] data)
            {
                if (string.IsNullOrEmpty(Folder))
                {
                    if (data == null) memory.Remove(name); else memory[name] = data;
                    return;
                }
                string path = Path.Combine(Folder, name);
                Directory.CreateDirectory(Folder);
                if (data == null) File.Delete(path); else File.WriteAllBytes(path, data);
            }

            /// <summary>
            /// The data source and prefetch flag are ignored in this stub.
            /// </summary>
            public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict,
                ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
            {
                if (!Instance.signedIn)
                {
                    completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                    return;
                }
                var original = new Metadata { Filename = filename };
                byte[] unmergedData = Read(filename + ".unmerged");
                if (unmergedData != null)
                {
                    var unmerged = new Metadata { Filename = filename + ".unmerged" };
                    var resolver = new Resolver();
                    conflictCallback(resolver, original, Read(filename), unmerged, unmergedData);
                    if (resolver.chosen == null)
                    {
                        completedCallback(SavedGameRequestStatus.InternalError, null);
                        return;
                    }
                    if (resolver.chosen == unmerged) Write(filename, unmergedData);
                    Write(filename + ".unmerged", null);
                }
                if (Read(filename) == null) Write(filename, new byte[0]);
                completedCallback(SavedGameRequestStatus.Success, original);
            }

            public void ReadBinaryData(ISavedGameMetadata game, Action<SavedGameRequestStatus, byte[]> completedCallback) =>
                completedCallback(SavedGameRequestStatus.Success, Read(game.Filename) ?? new byte[0]);

            /// <summary>
            /// The metadata update is ignored in this stub, so no description, image or played time
            /// is stored; only the bytes are written.
            /// </summary>
            public void CommitUpdate(ISavedGameMetadata game, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
                Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                Write(game.Filename, updatedBinaryData);
                Debug.Log("cloud saved " + game.Filename);
                callback(SavedGameRequestStatus.Success, game);
            }

            public void Delete(ISavedGameMetadata metadata) => Write(metadata.Filename, null);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            bool savedGames;
            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration { EnableSavedGames = savedGames };
        }
    }

    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

    // Needed only for src/GooglePlayGames/IClientImpl.cs to compile.
    public enum CommonStatusCodes { Success }
    public enum Gravity { TOP, BOTTOM }
    public class PlayerStats { }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success, TimeoutError, AuthenticationError, InternalError, BadInputError }
    public enum SelectUIStatus { SavedGameSelected, UserClosedUI, InternalError, TimeoutError, AuthenticationError, BadInputError }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public interface IConflictResolver
    {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }

    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData,
        ISavedGameMetadata unmerged, byte[] unmergedData);

    public struct SavedGameMetadataUpdate
    {
        public class Builder
        {
            public SavedGameMetadataUpdate Build() => new SavedGameMetadataUpdate();
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict,
            ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void Delete(ISavedGameMetadata metadata);
    }
}

// Needed only for src/GooglePlayGames and src/Com to compile.
namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public class GoogleApiClient { }
    public class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject { }
}
