/*
 * A popup widget that closes itself through the widget manager and then reports the choice through
 * one of two optional delegates. The OK button reports acceptance; Close and the Escape key report
 * rejection.
 */
using Core;
using Core.UI;
using UnityEngine;

namespace UI
{
    public class ExitPopup : Widget
    {
        public OnAcceptedDelegate OnAccepted;
        public OnRejectedDelegate OnRejected;

        public delegate void OnAcceptedDelegate();
        public delegate void OnRejectedDelegate();
        
        public void OnOkButtonClick() {
            Singleton<WidgetManager>.main.CloseTopWidget();
            
            if (OnAccepted != null) {
                OnAccepted();
            }
        }
        
        public void Close() {
            Singleton<WidgetManager>.main.CloseTopWidget();
            
            if (OnRejected != null) {
                OnRejected();
            }
        }

        /// <summary>
        /// The ProcessKeyEvents callback method.
        /// </summary>
        public override void ProcessKeyEvents() {
            // Escape counts as rejecting, the same as Close.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                Close();
            }
        }
    }
}
