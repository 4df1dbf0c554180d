// Stand-in for Google Play Games, a sign-in service that can't be reached here: nobody is signed in
// unless a test's own call sets localUser.authenticated. The leaderboard UI and scores are logged.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; set; }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
        public PlayGamesLocalUser localUser { get; } = new PlayGamesLocalUser();
        ILocalUser ISocialPlatform.localUser => localUser;

        public static void Activate() => Social.Active = Instance;

        public void ShowLeaderboardUI(string leaderboardId) => Debug.Log("Play Games: leaderboard " + leaderboardId);

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log($"Play Games: score {score} to {board}, " + (localUser.authenticated ? "posted" : "not signed in"));
            callback(localUser.authenticated);
        }
    }
}
