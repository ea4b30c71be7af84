using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenneRa.UI
{
    /// <summary>
    /// The component which helps to show platform native popups and dialogs.
    /// </summary>
    public class NativeUI : MonoBehaviour
    {
        /// <summary>
        /// The argument is the text of the button pressed.
        /// </summary>
        public delegate void OnAlertDialogClosedDelegate(string buttonName);
        
        [Serializable]
        private class AlertDialogResult {
            /// <summary>
            /// Defaults to empty so that a missing field gives an empty tag, which finds no
            /// callback.
            /// </summary>
            public string tag = string.Empty;
            public string button = string.Empty;
        }
        
        private NativeUIImpl nativeUIImpl;
        /// <summary>
        /// Keyed by a GUID per dialog, so callbacks for dialogs shown at the same time cannot
        /// collide.
        /// </summary>
        private Dictionary<string, OnAlertDialogClosedDelegate> alertDialogsCallback = new Dictionary<string, OnAlertDialogClosedDelegate>();
        
        /// <summary>
        /// The MonoBehaviour Awake method.
        /// </summary>
        private void Awake() {
            if (Application.platform == RuntimePlatform.Android) {
                // The Android plugin answers by sending a message to this object by name, which
                // calls OnAlertDialogClosed.
                nativeUIImpl = new Android.AndroidNativeUIImpl(gameObject.name);
            } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                nativeUIImpl = new IOS.IOSNativeUIImpl(gameObject.name);
            } else {
                // The fallback calls OnAlertDialogClosed directly with the same JSON format the
                // plugin uses.
                nativeUIImpl = new DefaultNativeUIImpl(OnAlertDialogClosed);
            }
        }
        
        /// <summary>
        /// Shows the alert dialog with single button.
        /// </summary>
        /// <param name="title">The dialog title</param>
        /// <param name="message">The dialog message</param>
        /// <param name="button">The button text</param>
        /// <param name="closedCallback">The callback to call when alert is closed</param>
        public void ShowAlertDialogWithSingleButton(string title, string message, string button, OnAlertDialogClosedDelegate closedCallback) {
            string tag = RegisterAlertDialogCallback(closedCallback);
            nativeUIImpl.ShowAlertDialogWithSingleButton(title, message, button, tag);
        }
        
        /// <summary>
        /// Shows the alert dialog with two buttons.
        /// </summary>
        /// <param name="title">The alert dialog title</param>
        /// <param name="message">The alert dialog message</param>
        /// <param name="positiveButton">The positive button text</param>
        /// <param name="negativeButton">The negative button text</param>
        /// <param name="closedCallback">The callback to call when alert is closed</param>
        public void ShowAlertDialogWithTwoButtons(string title, string message, string positiveButton, string negativeButton, OnAlertDialogClosedDelegate closedCallback) {
            string tag = RegisterAlertDialogCallback(closedCallback);
            nativeUIImpl.ShowAlertDialogWithTwoButtons(title, message, positiveButton, negativeButton, tag);
        }

        /// <summary>
        /// Shows the alert dialog with three buttons.
        /// </summary>
        /// <param name="title">The alert dialog title</param>
        /// <param name="message">The alert dialog message</param>
        /// <param name="positiveButton">The positive button text</param>
        /// <param name="negativeButton">The negative button text</param>
        /// <param name="neutralButton">The neutral button text</param>
        /// <param name="closedCallback">The callback to call when alert is closed</param>
        public void ShowAlertDialogWithThreeButtons(string title, string message, string positiveButton, string negativeButton, string neutralButton, OnAlertDialogClosedDelegate closedCallback) {
            string tag = RegisterAlertDialogCallback(closedCallback);
            nativeUIImpl.ShowAlertDialogWithThreeButtons(title, message, positiveButton, negativeButton, neutralButton, tag);
        }

        /// <summary>
        /// Registers an alert dialog's callback to call when the alert is closed
        /// </summary>
        /// <param name="closedCallback">The callback to be called when alert is closed</param>
        /// <returns>The alert dialog's tag</returns>
        private string RegisterAlertDialogCallback(OnAlertDialogClosedDelegate closedCallback) {
            // Without a callback the tag is empty, so the result is dropped on close.
            if (closedCallback != null) {
                string tag = Guid.NewGuid().ToString();
                alertDialogsCallback[tag] = closedCallback;
                return tag;
            } 
            
            return string.Empty;
        }
        
        /// <summary>
        /// Removes the alert dialog's callback to call when the alert is closed
        /// </summary>
        /// <param name="tag">The registered alert dialog's tag</param>
        /// <returns>The callback or null if the source of callback was not found</returns>
        private OnAlertDialogClosedDelegate PopAlertDialogCallback(string tag) {
            if (!string.IsNullOrEmpty(tag) && alertDialogsCallback.ContainsKey(tag)) {
                OnAlertDialogClosedDelegate callback = alertDialogsCallback[tag];
                // Removed on first use, so a duplicate close message for the same tag finds
                // nothing.
                alertDialogsCallback.Remove(tag);
                return callback;
            }
            
            return null;
        }

        /// <summary>
        /// Called from the platform speficic code to pass the user choise in the alert dialog
        /// </summary>
        /// <param name="jsonResult">The alert dialog result (is has a tag and a button text)</param>
        private void OnAlertDialogClosed(string jsonResult) {
            // Expects JSON with "tag" and "button" fields; this method is reached by name from
            // native code, so do not rename it.
            AlertDialogResult alertResult = JsonUtility.FromJson<AlertDialogResult>(jsonResult);
            OnAlertDialogClosedDelegate callback = PopAlertDialogCallback(alertResult.tag);
            
            if (callback != null) {
                callback.Invoke(alertResult.button);
            }
        }

        /// <summary>
        /// The OnGUI MonoBehaviour method.
        /// </summary>
        private void OnGUI() {
            // Only the default implementation draws anything; the platform implementations use the
            // base method, which is empty.
            nativeUIImpl.OnGUI();
        }
    }
}
