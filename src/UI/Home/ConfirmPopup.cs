using Core;
using Core.UI;
using UnityEngine;

namespace UI.Home
{
    /// <summary>
    /// Represents the confim request popup widget.
    /// </summary>
    public class ConfirmPopup : Widget
    {
        public delegate void OnAcceptDelegate();
        public delegate void OnCancelDelegate();

        public OnAcceptDelegate OnAccept;
        public OnCancelDelegate OnCancel;

        /// <summary>
        /// Closes the popup and call OnAccept delegate.
        /// </summary>
        public void OnOKButtonClick() {
            // Closes first, so callbacks can open new widgets.
            Close();
            
            if (OnAccept != null) {
                OnAccept();
            }
        }

        /// <summary>
        /// Closes the popup and call OnCancel delegate.
        /// </summary>
        public void OnCancelButtonClick() {
            Close();
            
            if (OnCancel != null) {
                OnCancel();
            }
        }
        
        /// <summary>
        /// Closes the pop up.
        /// </summary>
        private void Close() {
            Singleton<WidgetManager>.main.CloseTopWidget();
        }
        
        /// <summary>
        /// The ProcessKeyEvents callback method.
        /// </summary>
        public override void ProcessKeyEvents() {
            // The back key counts as cancel.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                OnCancelButtonClick();
            }
        }
    }
}
