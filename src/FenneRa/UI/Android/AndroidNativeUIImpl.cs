/*
 * Forwards each alert request to a Java object built once from the current activity. The button
 * texts and the tag are passed unchanged as method arguments.
 */
using UnityEngine;

namespace FenneRa.UI.Android
{
    /// <summary>
    /// Represents the Android specific NativeUI methods
    /// </summary>
    public class AndroidNativeUIImpl : NativeUIImpl
    {
        /// <summary>
        /// Holds the Java dialog object for the life of this wrapper; every show call reaches it by
        /// method name.
        /// </summary>
        private AndroidJavaObject nativeUI;
        
        public AndroidNativeUIImpl(string gameObjectName) {
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            
            // Receives the activity and the game object name that NativeUI supplies.
            nativeUI = new AndroidJavaObject("com.sgs.android.plugin.NativeUI", activity, gameObjectName);
            
            // The class and activity wrappers are needed only to build nativeUI, so their
            // references are released here, while nativeUI keeps its own.
            playerClass.Dispose();
            activity.Dispose();
        }
        
        protected override void DoShowAlertDialogWithSingleButton(string title, string message, string button, string tag) {
            // The base class's public methods have already replaced null or empty button texts
            // with defaults before this is called.
            nativeUI.Call("showAlertDialogWithSingleButton", title, message, button, tag);
        }

        protected override void DoShowAlertDialogWithTwoButtons(string title, string message, string positiveButton, string negativeButton, string tag) {
            nativeUI.Call("showAlertDialogWithTwoButtons", title, message, positiveButton, negativeButton, tag);
        }

        protected override void DoShowAlertDialogWithThreeButtons(string title, string message, string positiveButton, string negativeButton, string neutralButton, string tag) {
            nativeUI.Call("showAlertDialogWithThreeButtons", title, message, positiveButton, negativeButton, neutralButton, tag);
        }
    }
}
