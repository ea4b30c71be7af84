namespace UI.Home
{
    using UnityEngine;
    using UnityEngine.UI;
    
    
    /// <summary>
    /// Represetns switchable panel with to states: first and second.
    /// </summary>
    public class TwoStatePanel : MonoBehaviour
    {
        /// <summary>
        /// The image ui control which is visible when the first state is active.
        /// </summary>
        [Tooltip("The image ui control which is visible when the first state is active.")]
        public Image firstStateImage;
        
        /// <summary>
        /// The image ui control which is visible when the second state is active.
        /// </summary>
        [Tooltip("The image ui control which is visible when the second state is active.")]
        public Image secondStateImage;
        
        /// <summary>
        /// Gets a value indicating whether the first state is active.
        /// </summary>
        public bool isFirstState
        {
            get
            {
                // Uses activeSelf, so the state holds while the panel itself is inactive.
                return this.firstStateImage.gameObject.activeSelf;
            }
        }
        
        /// <summary>
        /// Used to switch panel state to first one.
        /// </summary>
        public void SwitchToFirstState()
        {
            // Both images are always set, so exactly one of them stays active.
            this.firstStateImage.gameObject.SetActive(true);
            this.secondStateImage.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Used to switch panel state to second one.
        /// </summary>
        public void SwitchToSecondState()
        {
            this.firstStateImage.gameObject.SetActive(false);
            this.secondStateImage.gameObject.SetActive(true);
        }
    }
}
