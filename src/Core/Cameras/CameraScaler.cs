/*
 * Sets an orthographic camera's size once at Start, so unitsSize world units fit the screen height
 * or width.
 */
using UnityEngine;

namespace Core.Cameras {

	[RequireComponent (typeof (Camera))]
	[ExecuteInEditMode]
	public class CameraScaler : MonoBehaviour
	{
		public enum ScaleType
		{
			PixelDensity,
			Width
		}
		
		public float unitsSize;
		public ScaleType scaleType;
		private Camera mainCamera;
		
		void Start ()
		{
			mainCamera = GetComponent<Camera> ();
			ComputeResolution ();
		}
		
		void ComputeResolution ()
		{
			if (scaleType == ScaleType.Width) {
				// Half the visible height is the width divided by aspect, then halved. For
				// example, unitsSize 10 at aspect 16/9 gives 2.8125.
				mainCamera.orthographicSize = 1 / mainCamera.aspect *  unitsSize / 2;
			} else {
				mainCamera.orthographicSize = unitsSize / 2;
			}
		}
	}
}
