namespace UI.Home
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    
    /// <summary>
    /// Represents store element with a lock and price behaviour.
    /// </summary>
    public abstract class StoreElement : MonoBehaviour
    {
        /// <summary>
        /// The unique element index used to identify prefab to create the corresponding object on the level.
        /// </summary>
        [Tooltip("The unique element index used to identify prefab to create the corresponding object on the level.")]
        public int elementIndex;
        
        /// <summary>
        /// The text field to display the price of the element.
        /// </summary>
        [Tooltip("The text field to display the price of the element.")]
        public Text priceText;
        
        /// <summary>
        /// The lock icon to show when locked ship is selected.
        /// </summary>
        [Tooltip("The lock icon to show when locked ship is selected.")]
        public Image selectedLockIcon;
        
        /// <summary>
        /// The lock icon to show when locked ship is not selected.
        /// </summary>
        [Tooltip("The lock icon to show when locked ship is not selected.")]
        public Image ordinaryLockIcon;

        /// <summary>
        /// The image icon to colorize the element.
        /// </summary>
        [Tooltip("The image icon to colorize the element.")]
        public Image imageIcon;
        
        /// <summary>
        /// The price panel element to be hide for unlocked ships.
        /// </summary>
        [Tooltip("The price panel element to be hide for unlocked ships.")]
        public Image pricePanel;

        /// <summary>
        /// Gets the element price.
        /// </summary>
        public abstract int price
        {
            get;
        }
        
        /// <summary>
        /// Gets whether the item is unlocked.
        /// </summary>
        public abstract bool unlocked
        {
            get;
        }

        /// <summary>
        /// Used to save the unlock state of the element.
        /// </summary>
        protected abstract void SavePurchase();

        /// <summary>
        /// The speed of the purchase scale animation.
        /// </summary>
        [Header("Purchase Animation")]
        [Tooltip("The speed of the purchase scale animation.")]
        public float purchaseAnimationSpeed = 2f;

        /// <summary>
        /// The duration in seconds of the purchase scale animation.
        /// </summary>
        [Tooltip("The duration in seconds of the purchase scale animation.")]
        public float purchaseAnimationDuration = 1f;

        /// <summary>
        /// The maximum scale the item image should get during the purchase scale animation.
        /// </summary>
        [Tooltip("The maximum scale the item image should get during the purchase scale animation.")]
        public float purchaseAnimationScale = 1.5f;
        
        /// <summary>
        /// Occurs after all object are created and active in the scene.
        /// </summary>
        private void Start()
        {
            if (this.unlocked)
            {
                this.HideLockElements();
            }
            else
            {
                // The price label is written only for locked elements. Unlocked ones hide the
                // price panel.
                this.priceText.text = this.price.ToString();
            }
        }
        
        /// <summary>
        /// Used to hide lock ui control and price control.
        /// </summary>
        private void HideLockElements()
        {
            this.pricePanel.gameObject.SetActive(false);
            this.selectedLockIcon.gameObject.SetActive(false);
            this.ordinaryLockIcon.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Use to buy and unlock the element.
        /// </summary>
        public void Unlock()
        {
            // This check runs before SavePurchase. Once the purchase is saved, unlocked becomes
            // true and later calls do nothing.
            if (!this.unlocked)
            {
                this.HideLockElements();
                this.SavePurchase();
                // StartCoroutine needs an active object, so the element must be active when it is
                // unlocked.
                StartCoroutine(this.Animate());
            }
        }
        
        /// <summary>
        /// Used to show lock when the element is selected by user.
        /// </summary>
        public void Select()
        {
            // Unlocked elements have their lock icons hidden, so selection changes nothing for
            // them.
            if (!this.unlocked)
            {
                this.selectedLockIcon.gameObject.SetActive(true);
                this.ordinaryLockIcon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Used to hide lock when the element is deselected by user.
        /// </summary>
        public void Deselect()
        {
            if (!this.unlocked)
            {
                this.selectedLockIcon.gameObject.SetActive(false);
                this.ordinaryLockIcon.gameObject.SetActive(true);
            }
        }
        
        /// <summary>
        /// Used to scale the element image when it has been purchased.
        /// </summary>
        /// <returns>
        /// The IEnumerator for coroutine.
        /// </returns>
        private IEnumerator Animate()
        {
            float startTime = Time.time;
            float initialScale = this.imageIcon.transform.localScale.x;
            // The image returns to its scale before the purchase. Only x is read, so the image is
            // assumed to have a uniform scale.
            Vector3 minScale = new Vector3(initialScale, initialScale, 1);
            Vector3 maxScale = new Vector3(this.purchaseAnimationScale, this.purchaseAnimationScale, 1);
            // Each half takes about 1/rate seconds. With speed 2 and duration 1, the rate is 4, so
            // each half takes 0.25 s.
            float animationRate = (this.purchaseAnimationSpeed / this.purchaseAnimationDuration) * 2;
            yield return this.Scale(minScale, maxScale, animationRate);
            yield return this.Scale(maxScale, minScale, animationRate);
        }
        
        /// <summary>
        /// Used to scale element image from the current scale to the specified value with speed.
        /// </summary>
        /// <param name="from">
        /// The start scale to scale from.
        /// </param>
        /// <param name="to">
        /// The target scale to reach.
        /// </param>
        /// <param name="animationRate">
        /// The animation speed rate.
        /// </param>
        /// <returns>
        /// The IEnumerator for the coroutinne.
        /// </returns>
        private IEnumerator Scale(Vector3 from, Vector3 to, float animationRate)
        {
            float startTime = Time.time;
            // The loop ends only when x gets within 0.001 of the target. Lerp clamps the fraction
            // at 1, so the target is always reached.
            while ((Mathf.Abs((this.imageIcon.transform.localScale.x - to.x)) > 0.001))
            {
                float fraction = ((Time.time - startTime) * animationRate);
                this.imageIcon.transform.localScale = Vector3.Lerp(from, to, fraction);
                yield return new WaitForEndOfFrame();
            }
        }
        
        /// <summary>
        /// Colorizes the element image according to the specified color.
        /// </summary>
        /// <param name="color">
        /// The color to be applyed.
        /// </param>
        public void Colorize(Color color)
        {
            this.imageIcon.color = color;
        }
    }
}
