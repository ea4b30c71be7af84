namespace UI.HUD
{
    /// <summary>
    /// Used to inform whether a fire button is pressed or released.
    /// </summary>
    public static class FireButtonEvent
    {
        /// <summary>
        /// Used to identify that the fire button has been pressed.
        /// </summary>
        public static string BUTTON_DOWN = "FireButton.Down";

        /// <summary>
        /// Used to identify that the fire button has been released.
        /// </summary>
        public static string BUTTON_RELEASED = "FireButton.Released";
    }
}
