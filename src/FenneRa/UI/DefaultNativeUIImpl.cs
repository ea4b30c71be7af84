/*
 * Draws alert dialogs with immediate-mode GUI on platforms that have no native dialogs. Each show
 * call pushes an AlertInfo onto a stack, and NativeUI forwards every OnGUI event here so the top
 * alert is drawn. When one of its buttons is clicked, the alert is popped and the constructor's
 * callback receives a JSON string holding the tag and the clicked button text, in the shape
 * NativeUI parses. An alert shown while another is open covers it and must be answered first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenneRa.UI
{
    /// <summary>
    /// Represents the default NativeUI methods which allows to show popups and alert dialogs when the platform specific NativeUI methods are not found
    /// </summary>
    public class DefaultNativeUIImpl : NativeUIImpl
    {
        public delegate void OnAlertDialogClosedDelegate(string result);

        private OnAlertDialogClosedDelegate OnAlertDialogClosed;
        /// <summary>
        /// The last alert pushed is the one drawn; an earlier alert reappears only after the newer
        /// one is answered.
        /// </summary>
        private Stack<AlertInfo> visibleAlerts = new Stack<AlertInfo>();
        
        /// <summary>
        /// Padding in pixels between the box edge, the labels and the buttons; the extra 20 added
        /// below is two of these.
        /// </summary>
        private const float ALERT_ELEMENTS_MARGIN = 10;
        
        public DefaultNativeUIImpl(OnAlertDialogClosedDelegate onAlertDialogClosedCallback) {
            OnAlertDialogClosed = onAlertDialogClosedCallback;
        }
        
        protected override void DoShowAlertDialogWithSingleButton(string title, string message, string button, string tag) {
            visibleAlerts.Push(new AlertInfo(title, message, button, null, null, tag));
        }

        protected override void DoShowAlertDialogWithTwoButtons(string title, string message, string positiveButton, string negativeButton, string tag) {
            visibleAlerts.Push(new AlertInfo(title, message, positiveButton, negativeButton, null, tag));
        }

        protected override void DoShowAlertDialogWithThreeButtons(string title, string message, string positiveButton, string negativeButton, string neutralButton, string tag) {
            visibleAlerts.Push(new AlertInfo(title, message, positiveButton, negativeButton, neutralButton, tag));
        }

        public override void OnGUI() {
            if (visibleAlerts.Count > 0) {
                AlertInfo alertInfo = visibleAlerts.Peek();
                
                // Null means nothing was clicked in this GUI event, so the alert stays on the
                // stack and is drawn again on the next event.
                string result = ShowModalAlert(alertInfo);
                
                if (result != null) {
                    // Popped before the callback runs. If the callback shows a new alert, that
                    // alert is pushed onto a stack that no longer holds this one; popping
                    // afterwards would remove the new alert instead.
                    visibleAlerts.Pop();
                    
                    // The tag is empty when NativeUI registered no callback, and NativeUI then
                    // finds no entry and does nothing.
                    if (OnAlertDialogClosed != null) {
                        // The tag and button text are escaped as JSON strings, so a quote or a
                        // backslash in a button label still parses in NativeUI.
                        string jsonResult = string.Format("{{\"tag\":\"{0}\", \"button\":\"{1}\"}}", EscapeJson(alertInfo.tag), EscapeJson(result));
                        OnAlertDialogClosed.Invoke(jsonResult);
                    }
                }
            }
        }
        
        private static string EscapeJson(string text) {
            // Backslashes are doubled first, because escaping quotes first would have its added
            // backslashes doubled again. For example, a"b becomes a\"b.
            return text.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        private string ShowModalAlert(AlertInfo info) {
            Vector2 titleSize = GUI.skin.label.CalcSize(new GUIContent(info.title));
            Vector2 messageSize = GUI.skin.label.CalcSize(new GUIContent(info.message));
            
            Vector2 positiveButtonSize = GUI.skin.button.CalcSize(new GUIContent(info.positiveButton));
            // A missing button gets a zero size, which the width sum below uses to leave out its
            // margin.
            Vector2 negativeButtonSize = info.negativeButton != null ? GUI.skin.button.CalcSize(new GUIContent(info.negativeButton)) : Vector2.zero;
            Vector2 neutralButtonSize = info.neutralButton != null ? GUI.skin.button.CalcSize(new GUIContent(info.neutralButton)) : Vector2.zero;
            
            float width = Mathf.Max(titleSize.x, messageSize.x);
            width = Mathf.Max(width, positiveButtonSize.x + (negativeButtonSize != Vector2.zero? negativeButtonSize.x + ALERT_ELEMENTS_MARGIN : 0) + (neutralButtonSize != Vector2.zero? neutralButtonSize.x + ALERT_ELEMENTS_MARGIN : 0));
            width += 20;
            
            // The 40 covers four margins: above the title, below the title, below the message and
            // below the buttons.
            float height = 40 + titleSize.y + messageSize.y + positiveButtonSize.y;
            
            float xmin = (Screen.width - width) /2;
            float ymin = (Screen.height - height) /2;
            
            //NOTE: give box more opaque
            for (int i = 0; i < 10; i++) {
                GUI.Box (new Rect (xmin, ymin, width, height), string.Empty);
            }

            xmin += ALERT_ELEMENTS_MARGIN;
            ymin += ALERT_ELEMENTS_MARGIN;

            GUI.Label(new Rect(xmin, ymin, titleSize.x, titleSize.y), info.title);
            
            ymin += ALERT_ELEMENTS_MARGIN + titleSize.y;
            
            GUI.Label(new Rect(xmin, ymin, messageSize.x, messageSize.y), info.message);

            // Moves to the right inner edge: the box left plus margin plus width minus 20 equals
            // the box right minus margin. Buttons are then laid out right to left.
            xmin += width - 20;
            ymin += ALERT_ELEMENTS_MARGIN + messageSize.y;

            // Right-to-left placement puts the neutral button rightmost and the positive button
            // leftmost.
            if (info.neutralButton != null) {
                xmin -= neutralButtonSize.x;
                if (GUI.Button(new Rect(xmin, ymin, neutralButtonSize.x, neutralButtonSize.y), info.neutralButton)) {
                    return info.neutralButton;
                }
                
                xmin -= ALERT_ELEMENTS_MARGIN;
            }
            
            if (info.negativeButton != null) {
                xmin -= negativeButtonSize.x;
                if (GUI.Button(new Rect(xmin, ymin, negativeButtonSize.x, negativeButtonSize.y), info.negativeButton)) {
                    return info.negativeButton;
                }
                
                xmin -= ALERT_ELEMENTS_MARGIN;
            }
            
            xmin -= positiveButtonSize.x;
            // The positive button is always drawn, since the single-button form stores its only
            // button here.
            if (GUI.Button(new Rect(xmin, ymin, positiveButtonSize.x, positiveButtonSize.y), info.positiveButton)) {
                return info.positiveButton;
            }
            
            return null;
        }
        
        /// <summary>
        /// A fixed record of one pending alert; a null negative or neutral text means that button
        /// is absent.
        /// </summary>
        private class AlertInfo {
            public AlertInfo(string title, string message, string positiveButton, string negativeButton, string neutralButton, string tag) {
                this.title = title;
                this.message = message;
                this.positiveButton = positiveButton;
                this.negativeButton = negativeButton;
                this.neutralButton = neutralButton;
                this.tag = tag;
            }
            
            public string title {get; private set;}
            public string message {get; private set;}
            public string positiveButton {get; private set;}
            public string negativeButton {get; private set;}
            public string neutralButton {get; private set;}
            public string tag {get; private set;}
        }
    }
}
