namespace UI.Home
{
    using Core;
    using Core.UI;
    using Game;
    using Game.Profiles;
    using FenneRa;
    using FenneRa.UI;
    using UnityEngine;
    using UnityEngine.UI;
    
    
    /// <summary>
    /// Used to control widget with available ships in the game.
    /// </summary>
    public class ShipsWidget : Widget
    {
        /// <summary>
        /// The reference to the coins shop widget to show it when a user clicks the coins tab.
        /// </summary>
        [Tooltip("The reference to the coins shop widget to show it when a user clicks the coins tab.")]
        public CoinsWidget coinsWidget;
        
        /// <summary>
        /// The refefence to the scroll view with ships to move its conten by arrows.
        /// </summary>
        [Tooltip("The refefence to the scroll view with ships to move its conten by arrows.")]
        public FishEyeScrollViewEffect shipScrollView;
        
        /// <summary>
        /// The reference to the coins text ui element to show the current user coins.
        /// </summary>
        [Tooltip("The reference to the coins text ui element to show the current user coins.")]
        public Text coins;
        
        /// <summary>
        /// The list of ship elements. Used to colorize and buy selected item.
        /// </summary>
        [Tooltip("The list of ship elements. Used to colorize and buy selected item.")]
        public ShipStoreElement[] shipElements;
        
        /// <summary>
        /// The reference to the confirm popup is used to show the confirmation question before purchase.
        /// </summary>
        [Tooltip("The reference to the confirm popup is used to show the confirmation question before purchase.")]
        public ConfirmPopup confirmPopup;
        
        /// <summary>
        /// The images components which dispalays colors selection frames. Used to highlight the current ship color.
        /// </summary>
        [Tooltip("The images components which dispalays colors selection frames. Used to highlight the current ship color.")]
        public Image[] colorSelectors;
        
        /// <summary>
        /// Use to show/hide the buy button ui control depending on if we may or not to buy the selected ship.
        /// </summary>
        [Tooltip("Use to show/hide the buy button ui control depending on if we may or not to buy the selected ship.")]
        public Button buyButton;
        
        /// <summary>
        /// Colors ui elements which shows available colors.
        /// </summary>
        [Tooltip("Colors ui elements which shows available colors.")]
        public Image[] colors;
        
        /// <summary>
        /// Rects of colors ui elements. Used to calculate selected color panel according to the pointer position.
        /// </summary>
        private RectTransform[] colorsRects;
        
        /// <summary>
        /// The index of the currently selected ship.
        /// </summary>
        private int selectedShipIndex;

        /// <summary>
        /// Determines if color selection can take place.
        /// </summary>
        private bool selectingColor;
        
        /// <summary>
        /// Occurs when an instance of the component is being created.
        /// </summary>
        private void Awake()
        {
            // These subscriptions are made in Awake, so they last across enable and disable. Only
            // the coin listener is removed in OnDestroy.
            this.shipScrollView.OnSelectedItemChanged += this.OnSelectedShipChanged;
            this.ListenTo(GameEvent.COINS_AMOUNT_CHANGED, this.SyncCoins);
            // The colour rects are cached once. The colors array must not change after Awake.
            this.GetColorsRects();
        }
        /// <summary>
        /// Occurs when an instance of the component is being destroyed.
        /// </summary>
        private void OnDestroy()
        {
            this.Ignore(GameEvent.COINS_AMOUNT_CHANGED, this.SyncCoins);
        }

        public void OnCloseButtonClicked()
        {
            WidgetManager.main.CloseTopWidget();
        }

        /// <summary>
        /// Used to open the coins shop widget when a user clicks the corresponding button.
        /// </summary>
        private void OnCoinsButtonClicked()
        {
            WidgetManager.main.OpenWidget(this.coinsWidget);
        }

        /// <summary>
        /// Called when the object becomes enabled and active.
        /// </summary>
        private void OnEnable()
        {
            this.SyncCoins();
            // Scrolling to the saved ship sends OnSelectedShipChanged, which colours it and shows
            // or hides the buy button.
            this.shipScrollView.SetSelectedItem(Profile.main.selectedShipIndex);
            // Shows the selection frame for the saved colour. The index must be inside
            // colorSelectors.
            this.colorSelectors[Profile.main.selectedColorIndex].gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Called when the object becomes disabled and active.
        /// </summary>
        private void OnDisable()
        {
            // A locked ship that is being viewed is never stored as the selected ship, so the
            // profile keeps the last unlocked one.
            if (this.shipElements[this.selectedShipIndex].unlocked)
            {
                Profile.main.selectedShipIndex = this.selectedShipIndex;
            }
            
            Profile.main.Save();
        }
        
        /// <summary>
        /// Used to set the coins ui control text according to the current value the user has.
        /// </summary>
        private void SyncCoins()
        {
            this.coins.text = Profile.main.coins.ToString();
        }
        
        /// <summary>
        /// Used to scroll the ship widget to the previous ship he can to choose.
        /// </summary>
        public void OnScrollShipsLeftButtonClick()
        {
            // The left button calls MoveNextItem and the right button calls MovePreviousItem.
            this.shipScrollView.MoveNextItem();
        }
        
        /// <summary>
        /// Used to scroll the ship widget to the next ship he can to choose.
        /// </summary>
        public void OnScrollShipsRightButtonClick()
        {
            this.shipScrollView.MovePreviousItem();
        }

        /// <summary>
        /// Used to select ship color which user perefers to use on the next game level.
        /// </summary>
        /// <param name="colorIndex">
        /// The index of the selected color in the colors list.
        /// </param>
        private void OnColorSelected(int colorIndex)
        {
            // The old frame is hidden before the index changes, so only one frame stays visible.
            this.colorSelectors[Profile.main.selectedColorIndex].gameObject.SetActive(false);
            Profile.main.selectedColorIndex = colorIndex;
            Color color = Config.main.shipsColors[Profile.main.selectedColorIndex];
            this.shipElements[this.selectedShipIndex].Colorize(color);
            this.colorSelectors[Profile.main.selectedColorIndex].gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Used to change the selected ship to the new one and control its purchase state.
        /// </summary>
        /// <param name="newShipIndex">
        /// The index of the scrolled ship element.
        /// </param>
        private void OnSelectedShipChanged(int newShipIndex)
        {
            // The ship that was previously shown goes back to white. Only the selected ship shows
            // the chosen colour.
            this.shipElements[this.selectedShipIndex].Colorize(Color.white);
            this.shipElements[this.selectedShipIndex].Deselect();
            this.selectedShipIndex = newShipIndex;
            Color color = Config.main.shipsColors[Profile.main.selectedColorIndex];
            this.shipElements[this.selectedShipIndex].Colorize(color);
            this.shipElements[this.selectedShipIndex].Select();
            // The buy button is shown only for a locked ship.
            this.buyButton.gameObject.SetActive(!this.shipElements[this.selectedShipIndex].unlocked);
        }

        /// <summary>
        /// Gets the selected ship element price.
        /// </summary>
        /// <returns>
        /// The selected ship element price.
        /// </returns>
        private int GetSelectedElementsPrice()
        {
            ShipStoreElement element = this.shipElements[this.selectedShipIndex];
            // An unlocked ship costs 0, so buying it again takes no coins.
            return element.unlocked ? 0 : element.price;
        }

        /// <summary>
        /// Used to confirm ship purchase and show a prompt before it.
        /// </summary>
        public void OnBuyButtonClick()
        {
            // The popup handlers are added on each click and removed on accept or cancel. Without
            // the removal, each later purchase would call OnBuyAccepted several times.
            this.confirmPopup.OnAccept += this.OnBuyAccepted;
            this.confirmPopup.OnCancel += this.ResetConfirmPopupDelegates;
            WidgetManager.main.OpenWidget(this.confirmPopup);
        }
        
        /// <summary>
        /// Occurs after the purchase is confirmed and actually gets the purchase state.
        /// </summary>
        private void OnBuyAccepted()
        {
            // Handlers are removed first, so an accept cannot fire again for this purchase.
            this.ResetConfirmPopupDelegates();
            int selectedElementsPrice = this.GetSelectedElementsPrice();
            // A balance equal to the price is enough. For example, 100 coins buys a ship priced
            // 100 and leaves 0.
            if (Profile.main.coins >= selectedElementsPrice)
            {
                // Unlock saves the ship to the profile. The coins are taken away afterwards, and
                // the profile is then saved again.
                this.shipElements[this.selectedShipIndex].Unlock();
                Profile.main.coins -= selectedElementsPrice;
                Profile.main.Save();
                this.Notify(GameEvent.COINS_AMOUNT_CHANGED);
            }
            else
            {
                FenneRaInstance.main.ui.ShowAlertDialogWithTwoButtons("Coins", "Not enough coins to purchase this skin.", "STORE", "CANCEL", this.OnCoinsAlertClosed);
            }
        }
        
        /// <summary>
        /// Used to clear confirm popup delegates from all elements of this widget.
        /// </summary>
        private void ResetConfirmPopupDelegates()
        {
            this.confirmPopup.OnAccept -= this.OnBuyAccepted;
            this.confirmPopup.OnCancel -= this.ResetConfirmPopupDelegates;
        }
        
        /// <summary>
        /// Called when the coins alert dialog has been closed.
        /// </summary>
        /// <param name="pressedButton">
        /// The pressed button on the dialog.
        /// </param>
        private void OnCoinsAlertClosed(string pressedButton)
        {
            // Compared with the button label passed to the dialog, so the two strings must match.
            if ((pressedButton == "STORE"))
            {
                this.OnCoinsButtonClicked();
            }
        }
        
        /// Processes keyboard events.
        public override void ProcessKeyEvents()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                this.OnCloseButtonClicked();
            }
        }
        
        /// <summary>
        /// Called when a user pointer goes down on the colors panel - used to start color selection.
        /// </summary>
        public void OnColorsPanelPointerDown()
        {
            this.selectingColor = true;
            this.SelectColor(Input.mousePosition);
        }
        
        /// <summary>
        /// Called when a user pointer goes down on the colors panel - used to select color while pointer in movement.
        /// </summary>
        public void OnColorsPanelPointerDrag()
        {
            if (this.selectingColor)
            {
                this.SelectColor(Input.mousePosition);
            }
        }
        
        /// <summary>
        /// Called when a user pointer goes down on the colors panel - used to confirm the selected color and save the changes
        /// </summary>
        public void OnColorsPanelPointerUp()
        {
            if (this.selectingColor)
            {
                this.selectingColor = false;
                this.SelectColor(Input.mousePosition);
                Profile.main.Save();
            }
        }
        
        /// <summary>
        /// Used to select color according to the pointer position.
        /// </summary>
        /// <param name="mousePos">
        /// The pointer position to take the color element under it.
        /// </param>
        private void SelectColor(Vector2 mousePos)
        {
            // The rects are checked from left to right. The first one whose right edge is right of
            // the pointer wins.
            for (int colorIndex = 0; colorIndex < colorsRects.Length; colorIndex++)
            {
                    Vector2 colorPanelPoint;
                // A null camera is passed, which is correct for a screen-space overlay canvas.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(colorsRects[colorIndex], mousePos, null,
                    out colorPanelPoint);
                if (colorsRects[colorIndex].rect.xMax > colorPanelPoint.x)
                {
                    this.OnColorSelected(colorIndex);
                    return;
                }
            }

            // A pointer to the right of every colour selects the last colour. An empty colors
            // array would pass -1 here.
            this.OnColorSelected(colorsRects.Length - 1);
        }

        private void GetColorsRects()
        {
            this.colorsRects = new RectTransform[colors.Length];
            for (var colorIndex = 0; colorIndex < colorsRects.Length; colorIndex++)
            {
                this.colorsRects[colorIndex] = this.colors[colorIndex].GetComponent<RectTransform>();
            }
        }
    }
}
