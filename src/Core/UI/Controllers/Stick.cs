/*
 * Drives an on-screen stick from touch or mouse input on one half of the screen. Each frame a
 * state object picks a touch on that half, moves the center child toward it, and notifies
 * "Stick.Direction.Changed" with a unit direction, or "Stick.Released" when contact ends. A fixed
 * state leaves the field where it is laid out, while a dynamic state hides the stick until a touch
 * and places the field under it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Core.UI.Controllers
{
	[RequireComponent(typeof(Image))]
	[RequireComponent(typeof(CanvasGroup))]
	/// <summary>
	/// The representaion of a stick that controls the player (or something else).
	/// </summary>
	public class Stick : BaseGameEntity 
	{
		private Image stickField;
		private Image stickCenter;
		private CanvasGroup canvasGroup;
		private float stickFieldRadius;
		private StickState state;
		private bool useLeftScreenSide = true;

		/// <summary>
		/// Write-only: each assignment builds a fresh state, which resets touch tracking, and a
		/// false value hides the stick until the next touch.
		/// </summary>
		public bool fixPosition
		{
			set{ InitStickState (value); }
		}

		#region UNITY LIFE CYCLE
		private void Awake()
		{
			// Order matters: the radius reads the field image found here, and the state is created
			// last.
			InitStickImages ();
			InitCanvasGroup ();
			InitStickFieldRadius ();
			InitStickState (true);
		}

		private void InitStickImages()
		{
			stickField = GetComponent<Image>();
			stickCenter = transform.GetChild(0).GetComponent<Image>();
		}

		private void InitCanvasGroup()
		{
			canvasGroup = GetComponent<CanvasGroup> ();
		}

		private void InitStickFieldRadius()
		{
			stickFieldRadius = stickField.rectTransform.rect.width / 2;
		}

		private void InitStickState(bool fix)
		{
			if (fix)
				state = new FixedStickState (this);
			else
				state = new DynamicStickState (this);

			// A new state starts on the left side, so the remembered right-side choice is
			// reapplied.
			if (!useLeftScreenSide)
				state.UseRightScreenSide ();
		}

		private void Update()
		{
			state.Update ();
		}
		#endregion
		#region LOW LEVEL RESPONSABILITIES
		private void MoveCenter(Vector2 distance)
		{
			// Keeps the center inside the field's circle; with a 200-wide field (radius 100), a
			// (300, 400) offset becomes (60, 80).
			distance = Vector2.ClampMagnitude (distance, stickFieldRadius);
			stickCenter.rectTransform.localPosition = new Vector3(distance.x, distance.y);
		}
		#endregion
		public void UseRightScreenSide()
		{
			useLeftScreenSide = false;
			state.UseRightScreenSide ();
		}

		public void UseLeftScreenSide()
		{
			useLeftScreenSide = true;
			state.UseLeftScreenSide ();
		}

		private class DynamicStickState : StickState
		{
			private bool visible;

			public DynamicStickState(Stick stick) : base(stick)
			{
				HideStick ();
			}

			protected override void OnTouchDown (Vector2 touchPosition)
			{
				ShowStick (touchPosition);
				base.OnTouchDown (touchPosition);
			}

			protected override void OnTouch (Vector2 touchPosition)
			{
				ShowStick (touchPosition);
				base.OnTouch (touchPosition);
			}

			protected override void OnTouchUp ()
			{
				base.OnTouchUp ();
				HideStick ();
			}

			#region LOW LEVEL RESPONSABILITIES
			void ShowStick (Vector2 position)
			{
				// Only the first show after hiding moves the field, so it stays anchored where the
				// touch began and later touches move only the center.
				if (!visible)
				{
					visible = true;
					stick.canvasGroup.alpha = 1;
					stick.stickField.rectTransform.position = new Vector3 (position.x, position.y);
				}
			}

			void HideStick ()
			{
				visible = false;
				stick.canvasGroup.alpha = 0;
			}
			#endregion
		}

		private class FixedStickState : StickState
		{
			public FixedStickState(Stick stick) : base(stick) {}
		}

		private abstract class StickState
		{
			protected Stick stick;
			private float halfScreenWidth;
			private bool screenTouched;
			private bool atLeftScreenSide = true;

			protected StickState(Stick stick)
			{
				this.stick = stick;
				halfScreenWidth = Screen.width / 2f;
			}

			public void Update()
			{
				Vector2? touchDown = FilterOnlyFromStickHalfScreen(TouchInput.GetTouchesDown());
				if (touchDown != null)
				{
					OnTouchDown(touchDown.Value);
					screenTouched = true;
				}

				Vector2? touch		= FilterOnlyFromStickHalfScreen(TouchInput.GetTouches	 ());
				if (touch != null)
				{
					OnTouch(touch.Value);
					screenTouched = true;
				}
				else if (touchDown == null && screenTouched)
				{
					// Reached when there is neither a new nor a held contact on this half but one
					// existed before, so release is reported once and the flag is cleared.
					OnTouchUp();
					screenTouched = false;
				}
					
			}
			#region LOW LEVEL RESPONSIBILITIES
			/// <summary>
			/// Scans from the end, so among several touches on the stick's half the last one listed
			/// wins, and null is returned when none qualify. The half boundary was fixed at
			/// construction from Screen.width.
			/// </summary>
			private Vector2? FilterOnlyFromStickHalfScreen(List<Vector2> screenTouchesPositions)
			{
				for (int i = screenTouchesPositions.Count-1; i >= 0; i--) 
				{
					if (atLeftScreenSide)
					{
						if (screenTouchesPositions[i].x < halfScreenWidth)
							return screenTouchesPositions[i];
					}
					else
					{
						if (screenTouchesPositions[i].x > halfScreenWidth)
							return screenTouchesPositions[i];
					}
				}
				return null;
			}
			#endregion

			protected virtual void OnTouchDown(Vector2 touchPosition)
			{
				ProcessStickDirectionChanged (touchPosition);
			}

			protected virtual void OnTouch(Vector2 touchPosition)
			{
				ProcessStickDirectionChanged (touchPosition);
			}

			protected virtual void OnTouchUp()
			{
				stick.MoveCenter (Vector3.zero);
				stick.Notify ("Stick.Released");
			}

			#region LOW LEVEL RESPONSIBILITIES
			private void ProcessStickDirectionChanged (Vector2 touchPosition) 
			{
				Vector2 distance = (touchPosition-RectTransformUtility.WorldToScreenPoint(null, stick.stickField.rectTransform.position));

				stick.MoveCenter (distance);
				distance = distance.normalized;
				// A normalized vector has squared length 1, or 0 for a near-zero offset, so this
				// skips notifying only when the touch sits on the field's center.
				if (distance.sqrMagnitude > 0.1f) 
					stick.Notify<Vector2> ("Stick.Direction.Changed", distance.normalized);
			}
			#endregion
			public void UseLeftScreenSide()
			{
				atLeftScreenSide = true;
			}

			public void UseRightScreenSide()
			{
				atLeftScreenSide = false;
			}
		}
	}
}
