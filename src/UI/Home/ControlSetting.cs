using UnityEngine;
using UnityEngine.UI;

namespace UI.Home
{
    /// <summary>
    /// This class is used in ControlSettings panel to show if a control is selected or not
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class ControlSetting : MonoBehaviour
    {
        [Tooltip("The sprite which indicates that the current settings is selected.")]
        public Sprite selectedSprite;
        
        [Tooltip("The sprite which indicates that the current settings is not selected.")]
        public Sprite unselectedSprite;
        
        private Image image;
        
        // Should be called before using Select or Deselect methods 
        private void InitImageComponent() {
            // The Image is found on first use, because Select or Deselect can be called from
            // UnityEvents before Start runs on an inactive object.
            image = GetComponent<Image>();
        }
        
        // Should be used in UnityEvents
        public void Select() {
            if (image == null) {
                // MonoBehavior Start method will be called only when the object
                // is visible.
                InitImageComponent();
            }
            
            image.sprite = selectedSprite;
        }
        
        // Should be used in UnityEvents
        public void Deselect() {
            if (image == null) {
                // MonoBehavior Start method will be called only when the object
                // is visible.
                InitImageComponent();
            }
            
            image.sprite = unselectedSprite;
        }
    }
}
