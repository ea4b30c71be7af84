namespace UI.HUD
{
    using Core;
    
    /// <summary>
    /// Passes on fire button press and release as events for listeners elsewhere. It keeps no
    /// state.
    /// </summary>
    public class FireButton : BaseGameEntity
    {
        /// <summary>
        /// Used to notify about fire button pressed state.
        /// </summary>
        public void ButtonDown()
        {
            this.Notify(FireButtonEvent.BUTTON_DOWN);
        }
        
        /// <summary>
        /// Used to notify about fire button released state.
        /// </summary>
        public void ButtonUp()
        {
            this.Notify(FireButtonEvent.BUTTON_RELEASED);
        }
    }
}
