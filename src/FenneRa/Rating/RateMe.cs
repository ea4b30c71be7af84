using System.Collections;
using UnityEngine;
using FenneRa.UI;
using FenneRa.Profiles;

namespace FenneRa.Rating
{
    /// <summary>
    /// Help rate the game in the Google play and Apple store.
    /// </summary>
    public class RateMe : MonoBehaviour
    {
        [Header("Product ID Settings")]
        [Tooltip("The Apple store application id.")]
        public string iosAppId;

        [Tooltip("The Play store application id.")]
        public string androidAppId;

        [Header("UI Settings")]
        [Tooltip("The title of the alert prompt to rate the game.")]
        public string title = "Rate My App";

        [Tooltip("The message with suggestion to rate the game on the alert prompt.")]
        public string message = "If you enjoy playing our game please rate us!";
        
        [Tooltip("The button label which redirects to the game store page.")]
        public string rateButtonText = "Rate It Now";
        
        [Tooltip("The button label which allows the user to rate the game later.")]
        public string remindLaterButtonText = "Remind Me Later";
        
        /// <summary>
        /// RateMe uses an empty value to pick the two-button dialog.
        /// </summary>
        [Tooltip("The button label which disables the rate me alert prompt. If empty the rate me alert prompt will not have this button.")]
        public string dontAskButtonText = "No, Thanks";
        
        [Tooltip("The url to test rate me features when developing a game in the Unity editor.")]
        public string testUrl = "https://play.google.com/store/apps/developer?id=Sample+Studio";
        
        [Header("Prompt Settings")]
        [Tooltip("Total minutes after the first game launch to show the rate me alert prompt.")]
        public float firtsPromptAfterMinutes = 10f;

        [Tooltip("Total minutes after the last rate me prompt to show it again if a use has pressed remind me later button.")]
        public float remindLaterAfterMinutes = 50f;

        [Tooltip("Total minutes after the last time when a user has opened the rate me store page to show the rate me alert prompt again.")]
        public float repeatAfterMinutes = 120f;
        
        /// <summary>
        /// In minutes of unscaled time, and set when the app resumes or a new cooldown starts;
        /// before either it stays 0, the app start.
        /// </summary>
        private float currentSessionStart;
        private bool promptIsVisible = false;
        
        /// <summary>
        /// The Start MonoBehaviour method.
        /// </summary>
        private void Start() {
            // Only the first launch sets the initial cooldown; later launches keep the saved
            // cooldown and elapsed time.
            if(BririVex.main.firstLaunch) {
                RepeatAfter(firtsPromptAfterMinutes);
            }
        }

        /// <summary>
        /// The OnApplicationPause MonoBehaviour method.
        /// </summary>
        /// <param name="pause">true if the application is paused, false if it has resumed.</param>
        private void OnApplicationPause(bool pause) {
            if(pause) {
                // Adds this session's minutes to the saved total when the app is paused, so the
                // cooldown counts play time across launches. For example, a resume at minute 30
                // and a pause at 42 add 12.
                float timePassed = minutesFromGameStart - currentSessionStart;
                BririVex.main.rateMeSettings.timePassedSinceLastPrompt += timePassed;
                BririVex.main.Save();
            } else {
                // Waits a frame before reading the time, so the session start is taken after the
                // resume.
                StartCoroutine(UpdateSessionStartTime());
            }
        }

        /// <summary>
        /// Gets the total minutes from start
        /// </summary>
        /// <value>Minutes from start</value>
        private static float minutesFromGameStart { get { 
                // Unscaled time keeps counting when Time.timeScale is 0, such as while the game is
                // paused.
                return Time.unscaledTime / 60f;
        }}
        
        /// <summary>
        /// Updates the start of the current session with the new value
        /// </summary>
        private IEnumerator UpdateSessionStartTime() {
            yield return new WaitForSeconds(0);
            currentSessionStart = minutesFromGameStart;
        }
        
        /// <summary>
        /// Sets the next time when a user should see the rate me alert prompt
        /// </summary>
        /// <param name="cooldown">The next prompt cooldown time (in minutes).</param>
        private void RepeatAfter(float cooldown) {
            // The elapsed time restarts from zero, so each new cooldown counts from now; the
            // current session's time is counted from now too.
            currentSessionStart = minutesFromGameStart;
            BririVex.main.rateMeSettings.timePassedSinceLastPrompt = 0;
            BririVex.main.rateMeSettings.nextPromptCooldown = cooldown;
            BririVex.main.Save();
        }

        /// <summary>
        /// Shows the rate me alert.
        /// </summary>
        /// <returns>True if the rate me prompt was shown.</returns>
        public bool AskForReviewNow(CustomRateMePopup customPopup = null) {
            // Only one prompt at a time; a second request while one is open returns false without
            // queuing.
            if (!promptIsVisible) {
                if (customPopup) {
                    customPopup.Show(title, message, rateButtonText, remindLaterButtonText, dontAskButtonText, OnRateMeAlertClosed);
                } else {
                    // The default dialog has no "don't ask" button when its text is empty.
                    if (string.IsNullOrEmpty(dontAskButtonText)) {
                        FenneRaInstance.main.ui.ShowAlertDialogWithTwoButtons(title, message, rateButtonText, remindLaterButtonText, OnRateMeAlertClosed);
                    } else {
                        FenneRaInstance.main.ui.ShowAlertDialogWithThreeButtons(title, message, rateButtonText, remindLaterButtonText, dontAskButtonText, OnRateMeAlertClosed);
                    }
                }
                
                promptIsVisible = true;
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Checks if the rate me alert can appear and shows it if true
        /// </summary>
        /// <returns>True if the game rate me prompt pops up.</returns>
        public bool AskForReview(CustomRateMePopup customPopup = null) {
            if (!BririVex.main.rateMeSettings.showRateMePrompt) {
                return false;
            }

            // Elapsed time is the current session plus the saved total. For example, 4 minutes now
            // plus 7 saved is 11, which passes the 10-minute first-prompt cooldown.
            if (minutesFromGameStart - currentSessionStart + BririVex.main.rateMeSettings.timePassedSinceLastPrompt > BririVex.main.rateMeSettings.nextPromptCooldown) {
                return AskForReviewNow(customPopup);
            }
            
            return false;
        }

        /// <summary>
        /// Called when the rate me alert panel had been show and closed
        /// </summary>
        /// <param name="userChoice">The button text which has closed the rate me alert prompt.</param>
        private void OnRateMeAlertClosed(string userChoice) {
            // Matching is by button text, so the rate and remind texts must differ. Any other
            // text, including an empty result, turns the prompt off for good.
            promptIsVisible = false;
            
            if (userChoice == rateButtonText) {
                RateNow();
            } else if(userChoice == remindLaterButtonText) {
                RepeatAfter(remindLaterAfterMinutes);
            } else {
                NeverAskAgain();
            }
        }
        
        /// <summary>
        /// Opens the review store page.
        /// </summary>
        private void OpenReviewPage() {
            if (Application.platform == RuntimePlatform.Android) {
                Application.OpenURL(string.Format("market://details?id={0}", androidAppId));
            } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                Application.OpenURL(string.Format("itms-apps://itunes.apple.com/app/id{0}", iosAppId));
            } else {
                Application.OpenURL(testUrl);
            }
        }
        
        /// <summary>
        /// Asks the user to rate the game now.
        /// </summary>
        public void RateNow() {
            OpenReviewPage();
            // After the store page opens, the next prompt waits repeatAfterMinutes.
            RepeatAfter(repeatAfterMinutes);
        }

        /// <summary>
        /// Clears the flag which allows to show the rate me prompt
        /// </summary>
        private void NeverAskAgain() {
            // Saved at once, so the prompt stays off across launches.
            BririVex.main.rateMeSettings.showRateMePrompt = false;
            BririVex.main.Save();
        }
    }
}
