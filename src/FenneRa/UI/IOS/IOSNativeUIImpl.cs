/*
 * Fills the slot that NativeUI picks on iPhone, but every body is empty. The constructor drops the
 * object name, and no dialog is shown or reported back, so callbacks registered in NativeUI are
 * never called.
 */
using UnityEngine;

namespace FenneRa.UI.IOS
{
    /// <summary>
    /// Represents the IOS specific NativeUI methods
    /// </summary>
    public class IOSNativeUIImpl : NativeUIImpl
    {
        public IOSNativeUIImpl(string gameObjectName) {
        }
        
        protected override void DoShowAlertDialogWithSingleButton(string title, string message, string button, string tag) {
        }
        
        protected override void DoShowAlertDialogWithTwoButtons(string title, string message, string positiveButton, string negativeButton, string tag) {
        }
        
        protected override void DoShowAlertDialogWithThreeButtons(string title, string message, string positiveButton, string negativeButton, string neutralButton, string tag) {
        }
    }
}
