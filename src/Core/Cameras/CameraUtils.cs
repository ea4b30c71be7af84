/*
 * Returns the main camera's visible world size by doubling the world point at the viewport's
 * top-right corner.
 */
using UnityEngine;

namespace Core.Cameras {
	public static class CameraUtils
	{
		public static Vector2 GetScreenSize ()
		{
			Vector2 screenRatio = new Vector2 (1, 1);
			Vector2 worldRatio = Camera.main.ViewportToWorldPoint (screenRatio);
			// This equals the visible size only when the camera is centered on the origin.
			return new Vector2 (worldRatio.x * 2, worldRatio.y * 2);
		}
	}
	
}
