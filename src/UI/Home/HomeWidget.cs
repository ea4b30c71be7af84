namespace UI.Home
{
    using Core.UI;
    using Game;
    using Game.Profiles;
    using FenneRa;
    using FenneRa.Ads;
    using FenneRa.UI;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    
    
    /// <summary>
    /// Used to control the game home page.
    /// </summary>
    public class HomeWidget : Widget
    {
        /// <summary>
        /// The reference to the settings widget to show it when the corresponding button is clicked.
        /// </summary>
        [Tooltip("The reference to the settings widget to show it when the corresponding button is clicked.")]
        public SettingsWidget settingsWidget;
        
        /// <summary>
        /// The reference to the ships widget to show it when the corresponding button is clicked.
        /// </summary>
        [Tooltip("The reference to the ships widget to show it when the corresponding button is clicked.")]
        public ShipsWidget shipsWidget;
        
        /// <summary>
        /// The reference to the coins widget to show it when the corresponding button is clicked.
        /// </summary>
        [Tooltip("The reference to the coins widget to show it when the corresponding button is clicked.")]
        public CoinsWidget coinsWidget;
        
        /// <summary>
        /// The reference to the help widget to show it when the corresponding button is clicked.
        /// </summary>
        [Tooltip("The reference to the help widget to show it when the corresponding button is clicked.")]
        public HelpWidget helpWidget;
        
        /// <summary>
        /// The reference to the nickname field to set the current user name when the widget is created.
        /// </summary>
        [Tooltip("The reference to the nickname field to set the current user name when the widget is created.")]
        public InputField nickname;
        
        /// <summary>
        /// The reference to the coins text ui element to show the current user coins.
        /// </summary>
        [Tooltip("The reference to the coins text ui element to show the current user coins.")]
        public Text coins;
        
        /// <summary>
        /// The reference to the last scores text ui element to show the last game session user scores.
        /// </summary>
        [Tooltip("The reference to the last scores text ui element to show the last game session user scores.")]
        public Text lastScores;
        
        /// <summary>
        /// The reference to the best scores text ui element to show the best game session user scores.
        /// </summary>
        [Tooltip("The reference to the best scores text ui element to show the best game session user scores.")]
        public Text bestScores;
        
        /// <summary>
        /// The reference to the start bigger ui button to show/hide it when a video add has been loaded/opened.
        /// </summary>
        [Tooltip("The reference to the start bigger ui button to show/hide it when a video add has been loaded/opened.")]
        public GameObject startBiggerButton;
        
        /// <summary>
        /// Used to show the exit game prompt.
        /// </summary>
        [Tooltip("Used to show the exit game prompt.")]
        public ExitPopup exitPopup;
        
        /// <summary>
        /// Occurs when an instance of the component is being created.
        /// </summary>
        private void Awake()
        {
            // Listens for coin changes so the label follows purchases made from other widgets
            // while this one stays open.
            this.ListenTo(GameEvent.COINS_AMOUNT_CHANGED, this.SyncCoins);
            // Caps the frame rate for the whole application, not just this screen.
            Application.targetFrameRate = 30;
            this.exitPopup.OnAccepted += this.OnExitPopupAccepted;
        }
        
        /// <summary>
        /// Occurs after all object are created and active in the scene.
        /// </summary>
        private void Start()
        {
            // Ad events are subscribed in Start and removed in OnDestroy. A handler added again
            // without being removed would run twice for each ad.
            AdMob adMob = FenneRaInstance.main.adMob;
            adMob.OnVideoLoaded += this.OnRewardVideoAdLoaded;
            adMob.OnVideoRewarded += this.OnRewardVideoAdFullyWatched;
            adMob.OnVideoClosed += this.OnRewardVideoClosed;
            // Registers the home page as the first widget once every object in the scene has been
            // created.
            WidgetManager.main.OpenWidget(this);
        }
        
        /// <summary>
        /// Occurs when an instance of the component is being destroyed.
        /// </summary>
        private void OnDestroy()
        {
            AdMob adMob = FenneRaInstance.main.adMob;
            adMob.OnVideoRewarded -= this.OnRewardVideoAdFullyWatched;
            adMob.OnVideoLoaded -= this.OnRewardVideoAdLoaded;
            adMob.OnVideoClosed -= this.OnRewardVideoClosed;
            this.Ignore(GameEvent.COINS_AMOUNT_CHANGED, this.SyncCoins);
        }
        
        /// <summary>
        /// Called when the object becomes enabled and active.
        /// </summary>
        private void OnEnable()
        {
            // These fields are refreshed on every enable, so the values are current after a game
            // or after a reward video hides and then shows this widget.
            this.nickname.text = Profile.main.nickname;
            this.lastScores.text = Profile.main.lastScores.ToString();
            this.bestScores.text = Profile.main.bestScores.ToString();
            this.SyncCoins();
            // The bigger start button is shown only when a reward video is already loaded.
            // OnRewardVideoAdLoaded shows it if loading finishes later.
            this.startBiggerButton.SetActive(FenneRaInstance.main.adMob.rewardVideoAdReady);
        }
        
        /// <summary>
        /// Used to set the coins text ui element with the current user coins value.
        /// </summary>
        private void SyncCoins()
        {
            this.coins.text = Profile.main.coins.ToString();
        }
        
        /// <summary>
        /// Used to save the current user nickname when the nickname input field receives end edit event.
        /// </summary>
        /// <param name="nickname">
        /// The current user nickname to be saved as the profile nickname.
        /// </param>
        public void OnNickNameEndEdit(string nickname)
        {
            // Any text is saved as entered, including an empty string.
            Profile.main.nickname = nickname;
            Profile.main.Save();
        }
        
        /// <summary>
        /// Used to start the game when a user clicks the corresponding button.
        /// </summary>
        public void OnPlayButtonClick()
        {
            this.LoadLevel();
        }
        
        /// <summary>
        /// Used to open the settings widget when a user clicks the corresponding button.
        /// </summary>
        public void OnSettingsButtonClick()
        {
            WidgetManager.main.OpenWidget(this.settingsWidget);
        }
        
        /// <summary>
        /// Used to open the coins storr when a user clicks the corresponding button.
        /// </summary>
        public void OnStoreButtonClick()
        {
            WidgetManager.main.OpenWidget(this.coinsWidget);
        }
        
        /// <summary>
        /// Used to open the ships shop when a user clicks the corresponding button.
        /// </summary>
        public void OnShipsButtonClick()
        {
            WidgetManager.main.OpenWidget(this.shipsWidget);
        }
        
        /// <summary>
        /// Used to show the reward video on the game start to reach the additional reward on the game level.
        /// </summary>
        public void OnStartBiggerButtonClick()
        {
            // The widget is hidden only when the ad reports that it started. If it does not start,
            // the page stays as it is.
            if (FenneRaInstance.main.adMob.ShowRewardVideo())
            {
                this.startBiggerButton.SetActive(false);
                this.gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Occurs after the reward video download has been finished.
        /// </summary>
        private void OnRewardVideoAdLoaded()
        {
            this.startBiggerButton.SetActive(true);
        }
        
        /// <summary>
        /// Occurs after the reward video has been fully watched.
        /// </summary>
        private void OnRewardVideoAdFullyWatched()
        {
            // The bonus is set before the level loads, so the level can read it from the profile.
            Profile.main.shipsBonus = Config.main.rewardVideoAdAward;
            this.LoadLevel();
        }
        
        /// <summary>
        /// Occurs after the reward video has been closed.
        /// </summary>
        private void OnRewardVideoClosed()
        {
            // Brings the page back after the ad closes, whether or not the reward was granted.
            this.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Used to show the help widget when a user clicks the corresponding button.
        /// </summary>
        public void OnHelpButtonClick()
        {
            this.helpWidget.Show();
        }
        
        /// <summary>
        /// Used to open the players scores leaderboard when a user clicks the corresponding button.
        /// </summary>
        public void OnLeaderboardButtonClick()
        {
            FenneRaInstance.main.progress.ShowLeaderboard();
        }
        
        /// Processes keyboard events.
        public override void ProcessKeyEvents()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                WidgetManager.main.OpenWidget(this.exitPopup);
            }
        }
        
        /// <summary>
        /// Occurs after the exit game promt has been accepted to quit the game.
        /// </summary>
        private void OnExitPopupAccepted()
        {
            Application.Quit();
        }
        
        /// <summary>
        /// Occurs after the tutorial help has been closed to start a game.
        /// </summary>
        private void OnHelpWidgetClosed()
        {
            // Unsubscribes first, so the help widget's next close, for example from the menu, does
            // not start a level.
            this.helpWidget.OnHelpWidgetClosed -= this.OnHelpWidgetClosed;
            this.LoadLevel();
        }
        
        /// <summary>
        /// Used to load the game level to start the game.
        /// </summary>
        private void LoadLevel()
        {
            // Until the tutorial has been passed, Play shows the help widget first. The level
            // loads only after that widget is closed.
            if (Profile.main.userPassTutorial)
            {
                // Closes the top widget before the scene change so the widget stack does not keep
                // this page.
                WidgetManager.main.CloseTopWidget();
                SceneManager.LoadScene("Location");
            }
            else
            {
                // This is a one-off subscription. OnHelpWidgetClosed removes it again.
                this.helpWidget.OnHelpWidgetClosed += this.OnHelpWidgetClosed;
                this.helpWidget.ShowBeforeGame();
            }
        }
    }
}
