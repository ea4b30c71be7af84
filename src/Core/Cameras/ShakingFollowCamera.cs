/*
 * Each LateUpdate snaps the camera to the target's x and y at z -10. While a shake started by
 * Shake is running, it then adds a random jitter. Because the position is reset each frame, jitter
 * does not accumulate while a target is set.
 */
using UnityEngine;

namespace Core.Cameras {
	[RequireComponent (typeof (Camera))]
	public class ShakingFollowCamera : MonoBehaviour
	{
		[Tooltip("The target to follow.")]
		public Transform target;
		[Tooltip("The one shaking cycle duration in seconds.")]
		public float shakingDuration;
		[Tooltip("The maximum value of camera shift along a single direction (x or y).")]
		public float shakingMagnitude;

		private float elapsedTimeSinceShakeStart;
		
		void Awake ()
		{
			// Starting the timer at the full duration means no shake runs until Shake is called.
			elapsedTimeSinceShakeStart = shakingDuration;
		}

		public void Shake ()
		{
			elapsedTimeSinceShakeStart = 0f;
		}
	
		void DoShake ()
		{
			if (elapsedTimeSinceShakeStart < shakingDuration) {

				elapsedTimeSinceShakeStart += Time.deltaTime;

				float cycle = elapsedTimeSinceShakeStart / shakingDuration;
				// Strength stays full for the first three quarters of the cycle, then falls
				// linearly to zero. For example, cycle 0.875 gives 1 - 0.5 = 0.5 of
				// shakingMagnitude.
				float shake = 1 - Mathf.Clamp (4 * cycle - 3, 0f, 1f);
				shake *= shakingMagnitude;
			
				float x = Random.value * 2 - 1;
				float y = Random.value * 2 - 1;
				Vector3 shakingVector = new Vector3 (x * shake, y * shake);
			
				transform.position += shakingVector;
			}
		}
	
		void LateUpdate ()
		{
			if (target != null)
				transform.position = new Vector3 (target.position.x, target.position.y, -10);
			
			DoShake ();
		}
	}
}
