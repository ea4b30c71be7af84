using UnityEngine;
using UnityEngine.UI;
using Core;
using Core.UI;
using Game;
using Game.Profiles;
using FenneRa;

namespace UI.Home
{
    /// <summary>
    /// Controlles the content of the coins panel and handles the user interaction.
    /// </summary>
    public class CoinsWidget : Widget
    {
        [Tooltip("The reference to the coins text ui element to show the current user coins.")]
        public Text coins;
        
        [Tooltip("The reference to the remove ads item to hide it if a user has disabled ads.")]
        public GameObject removeAdsItem;
        
        [Tooltip("The reference to the restore purchases button used to hide it on all platforms except IOS.")]
        public GameObject restorePurchasesButton;
        
        /// <summary>
        /// The Awake method of the MonoBehaviour.
        /// </summary>
        private void Awake() {
            // Subscribed in Awake, not OnEnable, so the widget keeps listening while hidden;
            // OnEnable still resyncs when it is shown.
            ListenTo(GameEvent.ADS_REMOVED, SyncRemoveAdsItem);
            ListenTo(GameEvent.COINS_AMOUNT_CHANGED, SyncCoins);
        }

        /// <summary>
        /// The OnDestroy MonoBehaviour method
        /// </summary>
        private void OnDestroy() {
            Ignore(GameEvent.ADS_REMOVED, SyncRemoveAdsItem);
            Ignore(GameEvent.COINS_AMOUNT_CHANGED, SyncCoins);
        }

        /// <summary>
        /// Closes the coin widget when if user presses Close button.
        /// </summary>
        public void OnCloseButtonClicked() {
            Singleton<WidgetManager>.main.CloseTopWidget();
        }

        /// <summary>
        /// The OnEnable method of MonoBehaviour.
        /// </summary>
        private void OnEnable() {
            SyncCoins();
            SyncRemoveAdsItem();
            SyncRestorePurchasesButton();
        }

        /// <summary>
        /// Syncs the coins ui element with the user coin amount.
        /// </summary>
        private void SyncCoins() {
            coins.text = Profile.main.coins.ToString();
        }

        /// <summary>
        /// Syncs the remove ads item with the user ads state.
        /// </summary>
        private void SyncRemoveAdsItem() {
            // The remove-ads item is shown only while ads are running.
            removeAdsItem.SetActive(FenneRa.FenneRaInstance.main.adMob.running);
        }

        /// <summary>
        /// Controls the visibility of the restore purchases button based on the current platform
        /// </summary>
        private void SyncRestorePurchasesButton() {
            // The restore button is shown only on iOS.
            restorePurchasesButton.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
        }
        
        /// <summary>
        /// Makes the purchase
        /// </summary>
        /// <param name="productIndex">Product index.</param>
        public void BuyProduct(int productIndex) {
            FenneRaInstance.main.purchaser.BuyProduct(productIndex);
        }
        
        /// <summary>
        /// The ProcessKeyEvents callback method.
        /// </summary>
        public override void ProcessKeyEvents() {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                OnCloseButtonClicked();
            }
        }

        /// <summary>
        /// Restore In app purchases.
        /// </summary>
        public void RestorePurchases() {
            FenneRaInstance.main.purchaser.RestorePurchases();
        }
    }
}
