using Core;
using Core.UI;
using FenneRa.UI;

namespace FenneRa.Rating
{
    /// <summary>
    /// Represent custom made popup which show up to rate the game
    /// </summary>
    public abstract class CustomRateMePopup : Widget
    {
        /// <summary>
        /// Receives the chosen button's text, not a RateMeResult, so RateMe can handle custom and
        /// native dialogs the same way.
        /// </summary>
        public delegate void PopupClosedDelegate(string selectedButton);
        private PopupClosedDelegate OnPopupClosed;
        
        private string rateButtonText;
        private string remindLaterButtonText;
        private string dontAskButtonText;
        
        /// <summary>
        /// Setups the popup text labels with texts.
        /// </summary>
        /// <param name="title">The popup title.</param>
        /// <param name="message">The popup message.</param>
        /// <param name="rateButtonText">The rate button text.</param>
        /// <param name="remindLaterButtonText">The remind later button text.</param>
        /// <param name="dontAskButtonText">The don't ask button text, can be null.</param>
        protected abstract void SetupPopup(string title, string message, string rateButtonText, string remindLaterButtonText, string dontAskButtonText);
        
        /// <summary>
        /// Gets the popup result after the user has closed it.
        /// </summary>
        /// <returns>The rate me popup result.</returns>
        protected abstract RateMeResult popupResult {get;}
        
        /// <summary>
        /// Shows the view.
        /// </summary>
        public void Show(string title, string message, string rateButtonText, string remindLaterButtonText, string dontAskButtonText, PopupClosedDelegate OnPopupClosed) {
            // The texts are kept so that GetResult can map the popup result back to the same
            // strings RateMe compares against.
            this.OnPopupClosed = OnPopupClosed;
            this.rateButtonText = rateButtonText;
            this.remindLaterButtonText = remindLaterButtonText;
            this.dontAskButtonText = dontAskButtonText;
            
            SetupPopup(title, message, rateButtonText, remindLaterButtonText, dontAskButtonText);
            Singleton<WidgetManager>.main.OpenWidget(this);
        }

        /// <summary>
        /// The OnDisable MonoBehaviour method
        /// </summary>
        private void OnDisable() {
            // Closing the widget disables it, which reports the result. The callback is cleared so
            // a later disable does not report twice, and a popup disabled without Show reports
            // nothing.
            if (OnPopupClosed != null) {
                string result = GetResult();
                OnPopupClosed(result);
                OnPopupClosed = null;
            }
        }
        
        /// <summary>
        /// Gets the result string based on the popup result
        /// </summary>
        /// <returns>The selected button text.</returns>
        private string GetResult() {
            switch(popupResult) {
                case RateMeResult.Rate:
                    return rateButtonText;
                case RateMeResult.RemindMeLater:
                    return remindLaterButtonText;
                case RateMeResult.NeverAskAgain:
                    return dontAskButtonText;
                default:
                    // Unknown yields an empty string, which RateMe treats as "never ask again".
                    return string.Empty;
            }
        }
    }
}
