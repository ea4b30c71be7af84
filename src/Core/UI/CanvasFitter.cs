/*
 * On start, replaces the sibling CanvasScaler's reference resolution with the configured size when
 * the main camera is wider than minOutlandishAspect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.UI
{
	/// <summary>
	/// The reference resolution changer to fit outlandish screen aspect ratios.
	/// </summary>
	[RequireComponent(typeof(CanvasScaler))]
	public class CanvasFitter : MonoBehaviour 
	{
		[Tooltip("The minimum aspect ratio (width divided by height) to change the reference resolution.")]
		public float minOutlandishAspect = 2f;
		[Tooltip("The resoulution width to fit the outlandish screen aspect ratio.")]
		public float resolutionWidth = 2220;
		[Tooltip("The resoulution height to fit the outlandish screen aspect ratio.")]
		public float resolutionHeight = 1080;

		#region UNITY LIFE CYCLE
		void Start () 
		{
			// The comparison is strict: with the default 2, a 2220x1080 screen (about 2.06)
			// switches, while an exact 2:1 screen keeps the scaler's own resolution.
			if(Camera.main.aspect > minOutlandishAspect)
				GetComponent<CanvasScaler> ().referenceResolution = new Vector2 (resolutionWidth, resolutionHeight);
		}
		#endregion
	}
}
