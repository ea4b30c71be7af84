using UnityEngine;

namespace FenneRa.UI
{
    /// <summary>
    /// Defines interface for methods which creates platform specific alert dialogs.
    /// </summary>
    public abstract class NativeUIImpl
    {
        /// <summary>
        /// These replace null or empty button texts, so every dialog button has a label and no
        /// button text sent to the platform is empty.
        /// </summary>
        private const string DEFAULT_TEXT_FOR_POSITIVE_BUTTON = "OK";
        private const string DEFAULT_TEXT_FOR_NEGATIVE_BUTTON = "Cancel";
        private const string DEFAULT_TEXT_FOR_NEUTRAL_BUTTON = "Skip";
        
        /// <summary>
        /// Creates an alert dialog with single button
        /// </summary>
        /// <param name="title">The alert dialog title</param>
        /// <param name="message">The alert dialog message</param>
        /// <param name="button">The button text</param>
        /// <param name="tag">The alert dialog tag</param>
        protected abstract void DoShowAlertDialogWithSingleButton(string title, string message, string button, string tag);

        /// <summary>
        /// Creates an alert dialog with two buttons.
        /// </summary>
        /// <param name="title">The alert dialog title</param>
        /// <param name="message">The alert dialog message</param>
        /// <param name="positiveButton">The positive button text</param>
        /// <param name="negativeButton">The negative button text</param>
        /// <param name="tag">The alert dialog tag</param>
        protected abstract void DoShowAlertDialogWithTwoButtons(string title, string message, string positiveButton, string negativeButton, string tag);

        /// <summary>
        /// Creates an alert dialog with three buttons.
        /// </summary>
        /// <param name="title">The alert dialog title</param>
        /// <param name="message">The alert dialog message</param>
        /// <param name="positiveButton">The positive button text</param>
        /// <param name="negativeButton">The negative button text</param>
        /// <param name="neutralButton">The neutral button text</param>
        /// <param name="tag">The alert dialog tag</param>
        protected abstract void DoShowAlertDialogWithThreeButtons(string title, string message, string positiveButton, string negativeButton, string neutralButton, string tag);
        
        /// <summary>
        /// Creates an alert dialog with single button
        /// </summary>
        /// <param name="title">The alert dialog title</param>
        /// <param name="message">The alert dialog message</param>
        /// <param name="button">The button text</param>
        /// <param name="tag">The alert dialog tag</param>
        public void ShowAlertDialogWithSingleButton(string title, string message, string button, string tag) {
            // Fills in defaults before calling the platform method, so subclasses never receive an
            // empty button text.
            if (string.IsNullOrEmpty(button)) {
                button = DEFAULT_TEXT_FOR_POSITIVE_BUTTON;
            }

            DoShowAlertDialogWithSingleButton(title, message, button, tag);
        }

        /// <summary>
        /// Shows the alert dialog with two buttons.
        /// </summary>
        /// <param name="title">The alert dialog title</param>
        /// <param name="message">The alert dialog message</param>
        /// <param name="positiveButton">The positive button text</param>
        /// <param name="negativeButton">The negative button text</param>
        /// <param name="tag">The alert dialog tag</param>
        public void ShowAlertDialogWithTwoButtons(string title, string message, string positiveButton, string negativeButton, string tag) {
            if (string.IsNullOrEmpty(positiveButton)) {
                positiveButton = DEFAULT_TEXT_FOR_POSITIVE_BUTTON;
            }

            if (string.IsNullOrEmpty(negativeButton)) {
                negativeButton = DEFAULT_TEXT_FOR_NEGATIVE_BUTTON;
            }

            DoShowAlertDialogWithTwoButtons(title, message, positiveButton, negativeButton, tag);
        }

        /// <summary>
        /// Shows the alert dialog with three buttons.
        /// </summary>
        /// <param name="title">The alert dialog title</param>
        /// <param name="message">The alert dialog message</param>
        /// <param name="positiveButton">The positive button text</param>
        /// <param name="negativeButton">The negative button text</param>
        /// <param name="neutralButton">The neutral button text</param>
        /// <param name="tag">The alert dialog tag</param>
        public void ShowAlertDialogWithThreeButtons(string title, string message, string positiveButton, string negativeButton, string neutralButton, string tag) {
            if (string.IsNullOrEmpty(positiveButton)) {
                positiveButton = DEFAULT_TEXT_FOR_POSITIVE_BUTTON;
            }
            
            if (string.IsNullOrEmpty(negativeButton)) {
                negativeButton = DEFAULT_TEXT_FOR_NEGATIVE_BUTTON;
            }
            
            // A three-button dialog always shows a neutral button, labelled "Skip" if none was
            // given; callers that want two buttons must use the two-button method.
            if (string.IsNullOrEmpty(neutralButton)) {
                neutralButton = DEFAULT_TEXT_FOR_NEUTRAL_BUTTON;
            }
            
            DoShowAlertDialogWithThreeButtons(title, message, positiveButton, negativeButton, neutralButton, tag);
        }
        
        /// <summary>
        /// Called on the MonoBehaviour OnGUI method.
        /// </summary>
        public virtual void OnGUI() {}
    }
}
