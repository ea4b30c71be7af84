using UnityEngine;

namespace Core.Cameras {
	public static class CameraUtils
	{
		public static Vector2 GetScreenSize ()
		{
			Vector2 screenRatio = new Vector2 (1, 1);
			// Viewport (1,1) maps to the top-right corner; doubling it gives full size only while
			// the main camera is centred on the origin.
			Vector2 worldRation = Camera.main.ViewportToWorldPoint (screenRatio);
			return new Vector2 (worldRation.x * 2, worldRation.y * 2);
		}
	}
	
}
