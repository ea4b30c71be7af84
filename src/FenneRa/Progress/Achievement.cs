using System;
using UnityEngine;

namespace FenneRa.Progress
{
    /// <summary>
    /// Serializable so achievements can be edited as a list on ProgressManager in the inspector.
    /// </summary>
    [Serializable]
    public class Achievement
    {
        [Tooltip("The achievements in-game name which is used to report achievement independently.")]
        public string name;

        [SerializeField]
        [Tooltip("Achievement system id on the Android platform.")]
        private string androidId;
        
        [SerializeField]
        [Tooltip("Achievement system id on the IOS platform.")]
        private string iosId;
        
        /// <summary>
        /// Gets the achievement system id corresponding to the current platform.
        /// </summary>
        /// <returns>The achievement system id or null if the current platform has not achievements.</returns>
        public string GetPlatformId() {
            // Editor and other platforms return null, which ProgressManager treats as "do not
            // report".
            if (Application.platform == RuntimePlatform.Android) {
                return androidId;
            }
            
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                return iosId;
            }
            
            return null;
        }
    }
}
