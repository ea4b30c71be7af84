/*
 * Shakes the object around its local origin in a repeating cycle. It jitters randomly for
 * shakingDuration, drifts back to the origin at 0.2 units per second, then snaps to zero, which
 * starts the next cycle.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game.Fleets
{
    public class ShipAnimator : MonoBehaviour
    {
        private float elapsedTimeSinceShakeStart;

        [Tooltip("The one shaking cycle duration in seconds.")]
        public float shakingDuration = 2f;
        [Tooltip("The maximum value of the ship shift along a single direction (x or y).")]
        public float shakingMagnitude = 0.5f;

        private void Update()
        {
            if (elapsedTimeSinceShakeStart < shakingDuration)
            {
                elapsedTimeSinceShakeStart += Time.deltaTime;
                float normalizedValue = elapsedTimeSinceShakeStart / shakingDuration;

                // Strength is full for the first three quarters of the cycle, then fades linearly:
                // normalized 0.875 gives 1 - 0.5 = 0.5, and 1 gives 0.
                float shakeValue = 1f - Mathf.Clamp(4 * normalizedValue - 3, 0, 1f);
                shakeValue *= shakingMagnitude;

                float xValue = Random.value * 2f - 1f;
                float yValue = Random.value * 2f - 1f;

                Vector3 randomShakeValue = new Vector3(xValue * shakeValue, yValue * shakeValue);
                transform.localPosition += (randomShakeValue * Time.deltaTime);
            }
            else if (transform.localPosition.magnitude > 0.2f * Time.deltaTime)
            {
                transform.localPosition -= transform.localPosition.normalized * 0.2f * Time.deltaTime;
            }
            else
            {
                // Snapping once closer than one step avoids overshooting the origin.
                transform.localPosition = Vector3.zero;
                elapsedTimeSinceShakeStart = 0;
            }
        }
    }
}
