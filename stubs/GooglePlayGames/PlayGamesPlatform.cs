// Stand-in for the game services platform (GooglePlayGames), a sign-in service that is not rebuilt:
// activation makes it the active platform, its user never signs in, and its leaderboard UI shows nothing.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private readonly LocalSocialPlatform local = new LocalSocialPlatform();
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => local.localUser;
        public void ReportScore(long score, string board, Action<bool> callback) => local.ReportScore(score, board, callback);
        public void ReportProgress(string id, double progress, Action<bool> callback) => local.ReportProgress(id, progress, callback);
        public void ShowLeaderboardUI() { }
    }
}
