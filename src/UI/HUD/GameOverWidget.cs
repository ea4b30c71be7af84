namespace UI.HUD
{
    using Core.Security;
    using Core.UI;
    using Game;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    
    /// <summary>
    /// Shown when the round is over: the player can respawn or go back home.
    /// </summary>
    public class GameOverWidget : Widget
    {
        /// <summary>
        /// The text ui control to show the round scores.
        /// </summary>
        [Tooltip("The text ui control to show the round scores.")]
        public Text scores;
        
        private void Awake()
        {
            // Subscribes before hiding itself, as the danger zone overlay does.
            this.ListenTo<EncryptedInt, EncryptedInt, EncryptedInt>(GameEvent.GAME_OVER, this.OnGameOver);
            this.gameObject.SetActive(false);
        }
        
        private void OnDestroy()
        {
            this.Ignore<EncryptedInt, EncryptedInt, EncryptedInt>(GameEvent.GAME_OVER, this.OnGameOver);
        }
        
        private void OnGameOver(EncryptedInt scores, EncryptedInt totalKilledShips, EncryptedInt totalDestroyedFleets)
        {
            this.scores.text = scores.ToString();
            WidgetManager.main.OpenWidget(this);
        }
        
        /// <summary>
        /// Used to start again on the same level.
        /// </summary>
        public void OnRespawnButtonClick()
        {
            WidgetManager.main.CloseTopWidget();
            this.Notify(GameEvent.USER_FLEET_RESPAWN);
        }
        
        /// <summary>
        /// Used to leave the level for the home page.
        /// </summary>
        public void OnHomeButtonClick()
        {
            WidgetManager.main.CloseTopWidget();
            this.Notify(GameEvent.LEVEL_EXIT);
            SceneManager.LoadScene("Home");
        }
        
        /// Processes keyboard events.
        public override void ProcessKeyEvents()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                this.OnHomeButtonClick();
            }
        }
    }
}
