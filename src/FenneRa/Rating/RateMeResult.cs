namespace FenneRa.Rating
{
    /// <summary>
    /// Represent all possible options a user can choose in the rate me prompt
    /// </summary>
    public enum RateMeResult
    {
        /// <summary>
        /// Keep Unknown first so it is the default value; CustomRateMePopup maps it to an empty
        /// result.
        /// </summary>
        Unknown,
        Rate,
        RemindMeLater,
        NeverAskAgain
    }
}
