using UnityEngine;
using System.Collections.Generic;

namespace Core.UI
{
	/// <summary>
	/// Handles mouse and touch input events compatible with both desktop and mobile devices.
	/// </summary>
	public static class TouchInput 
	{
		// to avoid load in GC every per frame
		private static List<Vector2> touchesDown = new List<Vector2>(10);
		/// <summary>
		/// Each getter returns the same shared list, which is cleared on its next call; callers
		/// must copy it to keep positions longer.
		/// </summary>
		private static List<Vector2> touches = new List<Vector2>(10);
		private static List<Vector2> touchesUp = new List<Vector2>(10);

		#region GET TOUCHES DOWN
		/// <summary>
		/// Gets the screen positions of the touch states when it goes down on this frame..
		/// </summary>
		/// <returns>The touches down.</returns>
		public static List<Vector2> GetTouchesDown()
		{
			// Cleared first because the helpers append to this same list and return it.
			touchesDown.Clear ();

			// While a mouse is present, touches are ignored and only the left button counts,
			// giving at most one position.
			if (Input.mousePresent)
				touchesDown = GetMouseDownPosition ();
			else
				touchesDown = GetTouchesDownPosition ();

			return touchesDown;
		}
		#region LOW LEVEL RESPONSIBILITIES
		/// <summary>
		/// Gets the mouse down position.
		/// </summary>
		/// <returns>The mouse down position.</returns>
		private static List<Vector2> GetMouseDownPosition()
		{
			if (Input.GetMouseButtonDown (0))
				touchesDown.Add (Input.mousePosition);
			return touchesDown;
		}

		/// <summary>
		/// Gets the touches down position.
		/// </summary>
		/// <returns>The touches down position.</returns>
		private static List<Vector2> GetTouchesDownPosition()
		{
			foreach (Touch t in Input.touches) 
			{
				if (t.phase == TouchPhase.Began)
					touchesDown.Add (t.position);
			}
			return touchesDown;
		}
		#endregion
		#endregion
		#region GET TOUCHES
		/// <summary>
		/// Gets the touches.
		/// </summary>
		/// <returns>The touches.</returns>
		public static List<Vector2> GetTouches()
		{
			touches.Clear ();
			if (Input.mousePresent)
				touches = GetMousePressedPosition ();
			else
				touches = GetTouchesPosition ();

			return touches;
		}

		#region LOW LEVEL RESPONSABILITIES
		/// <summary>
		/// Gets the mouse pressed position.
		/// </summary>
		/// <returns>The mouse pressed position.</returns>
		private static List<Vector2> GetMousePressedPosition()
		{
			if (Input.GetMouseButton (0))
				touches.Add (Input.mousePosition);
			return touches;
		}

		/// <summary>
		/// Gets the touches position.
		/// </summary>
		/// <returns>The touches position.</returns>
		private static List<Vector2> GetTouchesPosition()
		{
			foreach (Touch t in Input.touches) 
			{
				if (TouchPressed (t))
					touches.Add (t.position);
			}
			return touches;
		}

		/// <summary>
		/// Determines if touch state is pressed.
		/// </summary>
		/// <returns><c>true</c> if touch state is pressed; otherwise, <c>false</c>.</returns>
		/// <param name="t">The touch.</param>
		private static bool TouchPressed(Touch t)
		{
			// Began, Ended and Canceled are excluded, so a touch's first frame appears only in
			// GetTouchesDown.
			return t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary;
		}
		#endregion
		#endregion
		#region GET MOUSE AND TOUCH CONTACTS UP
		/// <summary>
		/// Gets the positions of the touch states that went up on this frame.
		/// </summary>
		/// <returns>The touches up.</returns>
		public static List<Vector2> GetTouchesUp()
		{
			touchesUp.Clear ();
			if (Input.mousePresent)
				touchesUp = GetMouseUpPosition ();
			else
				touchesUp = GetTouchesUpPosition ();

			return touchesUp;
		}

		#region LOW LEVEL RESPONSABILITIES
		/// <summary>
		/// Gets the mouse up position.
		/// </summary>
		/// <returns>The mouse up position.</returns>
		private static List<Vector2> GetMouseUpPosition()
		{
			if (Input.GetMouseButtonUp (0))
				touchesUp.Add (Input.mousePosition);
			return touchesUp;
		}

		/// <summary>
		/// Gets the touches up position.
		/// </summary>
		/// <returns>The touches up position.</returns>
		private static List<Vector2> GetTouchesUpPosition()
		{
			foreach (Touch t in Input.touches) 
			{
				if (TouchUp(t))
					touchesUp.Add (t.position);
			}
			return touchesUp;
		}

		/// <summary>
		/// Determines if the touch is up.
		/// </summary>
		/// <returns><c>true</c> if the touch is up; otherwise, <c>false</c>.</returns>
		/// <param name="t">The touch.</param>
		private static bool TouchUp(Touch t)
		{
			// A touch cancelled by the system is reported as up too.
			return t.phase == TouchPhase.Canceled || t.phase == TouchPhase.Ended;
		}
		#endregion
		#endregion
	}
}
