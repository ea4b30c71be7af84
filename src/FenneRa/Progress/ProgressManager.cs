using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

namespace FenneRa.Progress
{
    /// <summary>
    /// The class which handles the game progress report.
    /// </summary>
    public class ProgressManager : MonoBehaviour
    {
        [Tooltip("The leader board names for the Android platform.")]
        public string[] androidLeaderboards;

        [Tooltip("The leader board names for the IOS platform.")]
        public string[] iosLeaderboards;

        [Tooltip("Holds platform independent achievements which a user can receive playing the game.")]
        public Achievement[] achievements;
        
        /// <summary>
        /// The Start method of the MonoBehaviour
        /// </summary>
        public void Start() {
            // Leaderboard 0 doubles as the switch for game-services sign-in; with no name for this
            // platform, Activate and Authenticate never run and every report below is skipped. An
            // empty androidLeaderboards or iosLeaderboards array on its platform throws here.
            if(!string.IsNullOrEmpty(GetLeaderBoardName(0))) {
                PlayGamesPlatform.DebugLogEnabled = false;
                PlayGamesPlatform.Activate();
                // The sign-in result is ignored; later calls check Social.localUser.authenticated
                // each time instead of storing a flag.
                Social.localUser.Authenticate((bool success) => {
                });
            }
        }

        /// <summary>
        /// Reports the score to the platform leaderboards
        /// </summary>
        /// <param name="score">The user score.</param>
        /// <param name="leaderBoardIndex">The leader board index in the in leaderboards array.</param>
        public void ReportScore(long score, int leaderBoardIndex) {
            // Scores reported before sign-in finishes are dropped, not queued.
            if (Social.localUser.authenticated) {
                // An index outside the platform's array throws; on other platforms the name is
                // null.
                Social.ReportScore(score, GetLeaderBoardName(leaderBoardIndex), (bool success) => {
                });
            }
        }

        /// <summary>
        /// Reports the achievement to the platform achievements
        /// </summary>
        /// <param name="id">The achievement in-game name.</param>
        public void ReportAchievement(string id) {
            if (Social.localUser.authenticated) {
                // Matches on the in-game name only; if several entries share a name, Array.Find
                // returns the first.
                Achievement foundAchievement = Array.Find(achievements, (Achievement a) => a.name == id);
                
                if (foundAchievement != null) {
                    string achievementId = foundAchievement.GetPlatformId();
                    
                    // An achievement with no id for this platform is skipped silently.
                    if (!string.IsNullOrEmpty(achievementId)) {
                        // Progress 100 marks the achievement fully complete; partial progress is
                        // never reported.
                        Social.ReportProgress(achievementId, 100, (bool success) => {
                        });
                    }
                }
            }
        }
        

        /// <summary>
        /// Gets the leader board name corresponding to the current platform.
        /// </summary>
        /// <param name="leaderBoardIndex">The leader board index in the in leaderboards array.</param>
        /// <returns>The leader board name or null if the current platform has not leaderboards.</returns>
        private string GetLeaderBoardName(int leaderBoardIndex) {
            // The Android and iOS arrays are indexed separately, so the same index must mean the
            // same board in both.
            if (Application.platform == RuntimePlatform.Android) {
                return androidLeaderboards[leaderBoardIndex];
            }
            
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                return iosLeaderboards[leaderBoardIndex];
            }

            return null;
        }
        
        /// <summary>
        /// Shows the leaderboard UI to the player
        /// </summary>
        public void ShowLeaderboard() {
            // The cast assumes the active platform is PlayGamesPlatform, which only Start
            // activates.
            if (Social.localUser.authenticated) {
                ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
            }
        }
    }
}
