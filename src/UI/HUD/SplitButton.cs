namespace UI.HUD
{
    using Core;
    using Game;
    
    /// <summary>
    /// Passes on split button presses as the user fleet split event.
    /// </summary>
    public class SplitButton : BaseGameEntity
    {
        /// <summary>
        /// Used to notify that the user wants the fleet to split.
        /// </summary>
        public void ButtonDown()
        {
            this.Notify(GameEvent.USER_FLEET_SPLIT);
        }
    }
}
