namespace UI.Home
{
    using Core.UI;
    using Game.Profiles;
    using UnityEngine;
    
    
    /// <summary>
    /// Used to control the tutorial widget before the game starts.
    /// </summary>
    public class HelpWidget : Widget
    {
        /// <summary>
        /// The ok button which is visible when the widget is called from the menu.
        /// </summary>
        [Tooltip("")]
        public GameObject okButton;
        
        /// <summary>
        /// The play button which is visible when the widget is called before a game.
        /// </summary>
        [Tooltip("")]
        public GameObject playButton;
        
        /// <summary>
        /// Represents the delegate type which is called when the widget is closed.
        /// </summary>
        public delegate void OnHelpWidgetClosedDelegate();
        
        public OnHelpWidgetClosedDelegate OnHelpWidgetClosed;
        
        /// <summary>
        /// Used to show the widget before a game starts.
        /// </summary>
        public void ShowBeforeGame()
        {
            // Opened before the buttons are toggled, so the game object is active when this widget
            // is shown. The play button takes the place of the ok button before a game.
            WidgetManager.main.OpenWidget(this);
            this.okButton.SetActive(false);
            this.playButton.SetActive(true);
        }
        
        /// <summary>
        /// Used to show the widget when it was called from the menu.
        /// </summary>
        public void Show()
        {
            // From the menu, only the ok button is shown and the play button is hidden.
            WidgetManager.main.OpenWidget(this);
            this.okButton.SetActive(true);
            this.playButton.SetActive(false);
        }
        
        /// Called when the object becomes enabled and active.
        private void OnEnable()
        {
            // Any showing of the tutorial counts as passing it, even if the user closes it at
            // once. The flag is saved straight away, so the next play goes straight to the level.
            Profile.main.userPassTutorial = true;
            Profile.main.Save();
        }
        
        /// <summary>
        /// Used to close the current widget.
        /// </summary>
        public void Close()
        {
            // The top widget is closed before the callback runs, so a listener that loads a level
            // does so with the help widget already gone.
            WidgetManager.main.CloseTopWidget();
            if ((this.OnHelpWidgetClosed != null))
            {
                this.OnHelpWidgetClosed();
            }
        }
        
        /// <summary>
        /// Used to go to web browser and show the game privacy policy.
        /// </summary>
        public void ShowPP()
        {
            // Opens the link in the system browser outside the game.
            Application.OpenURL("https://privacy.example/privacy-policy");
        }
        
        /// Processes keyboard events.
        public override void ProcessKeyEvents()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                this.Close();
            }
        }
    }
}
