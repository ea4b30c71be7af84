namespace UI
{
    using UnityEngine;
    
    /// <summary>
    /// Represents cocin which flies towwards the target.
    /// </summary>
    public class FlyingCoin : MonoBehaviour
    {
        /// <summary>
        /// Target the coin shoud reach.
        /// </summary>
        [Tooltip("Target the coin shoud reach.")]
        public Transform target;
        
        /// <summary>
        /// Time in seconds the coin shoud reach the target position.
        /// </summary>
        [Tooltip("Time in seconds the coin shoud reach the target position.")]
        public float timeToTarget = 1;
        
        /// <summary>
        /// Represents delegate type called when the coin has reached the target.
        /// </summary>
        public delegate void OnFlightFinishedDelegate();
        
        public OnFlightFinishedDelegate OnFlightFinished;
        
        /// <summary>
        /// The start flight position of an object when it gets enabled.
        /// </summary>
        private Vector3 startPosition;
        
        /// <summary>
        /// The start time of object flight.
        /// </summary>
        private float startTime;

        private void OnEnable()
        {
            // Resets to the parent's origin each time it is enabled, so a pooled coin always flies
            // from the same start point.
            this.transform.localPosition = Vector3.zero;
            this.startPosition = this.transform.position;
            this.startTime = Time.time;
        }

        private void Update()
        {
            // The fraction goes above 1 after timeToTarget. Lerp clamps it, so the coin rests on
            // the target. A timeToTarget of 0 gives a fraction of infinity and places the coin on
            // the target at once.
            float fractionCompleted = (Time.time - this.startTime) / this.timeToTarget;
            // The target is read every frame, so a target that moves is still followed.
            this.transform.position = Vector3.Lerp(this.startPosition, this.target.position, fractionCompleted);
            if (this.TargetReached())
            {
                // The coin is disabled before the callback runs, so the callback can enable it
                // again for another flight.
                this.gameObject.SetActive(false);
                if (this.OnFlightFinished != null)
                {
                    this.OnFlightFinished();
                }
            }
        }

        /// <summary>
        /// Identifies whether the object aleady reached the target.
        /// </summary>
        /// <returns>
        /// True if target reached, otherwise false.
        /// </returns>
        private bool TargetReached()
        {
            // The coin counts as arriving within 0.2 world units, a little before it reaches the
            // exact target position.
            return (Vector3.Distance(this.transform.position, this.target.position) < 0.2f);
        }
    }
}
