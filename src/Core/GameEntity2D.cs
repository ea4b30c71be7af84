/*
 * Wraps a Unity object with a cached Transform, a string-keyed property bag, collider switching
 * and a per-frame screen visibility test. Awake fills cachedTransform and colliders, so the
 * position, rotation, visibility and collider members depend on it having run. visibleOnScreen
 * runs VisibleOnScreen at most once per Time.frameCount and returns the stored result on later
 * reads in the same frame. Visibility is tested against the screen rectangle grown by 25% around
 * its centre.
 */
#region Using

using UnityEngine;
using System.Collections.Generic;

#endregion

namespace Core
{
	public abstract class GameEntity2D : BaseGameEntity 
	{
		#region Variables

		private Dictionary<string, object> properties = new Dictionary<string, object>();
		
		private Collider2D[] colliders;
		
		private bool insideScreenRect;

		private Transform cachedTransform;
		
		/// <summary>
		/// Starts at -1 so it never equals Time.frameCount, which makes the first read of
		/// visibleOnScreen always compute.
		/// </summary>
		private int lastInsideScreenRectFrameCheck = -1;

		#endregion

		#region Events, Properties

		public Vector3 position { get { return cachedTransform.position; } set { cachedTransform.position = value; } }

        public Quaternion rotation { get { return cachedTransform.rotation; } set { cachedTransform.rotation = value; } }

        /// <summary>
        /// The getter returns Unity's z Euler angle in the 0 to 360 range, and the setter discards
        /// any x and y rotation.
        /// </summary>
        public float orientation { get { return cachedTransform.rotation.eulerAngles.z; } set { cachedTransform.rotation = Quaternion.Euler(0, 0, value); } }

        /// <summary>
        /// The local x axis (right) is the facing direction, not the 3D forward axis.
        /// </summary>
        public Vector3 forward { get { return cachedTransform.right; } }

        public object this[string propertyName]
        {
            get
            {
                // A missing key throws KeyNotFoundException, so check with HasProperty first; the
                // setter adds or overwrites.
                return properties[propertyName];
            }
            set
            {
                properties[propertyName] = value;
            }
        }

		public bool visibleOnScreen {
			get {
				//because this method can be called more than once per frame, cache the result if we already checked it this frame.
				if(lastInsideScreenRectFrameCheck == Time.frameCount)
				{
					return insideScreenRect;
				}

				insideScreenRect = VisibleOnScreen();
				lastInsideScreenRectFrameCheck = Time.frameCount;

				return insideScreenRect;
			}
		}

		#endregion
		
		#region MonoBehaviour

        protected virtual void Awake()
        {
            cachedTransform = transform;

			colliders = GetComponents<Collider2D>();
        } 

		#endregion

		#region Publics

        public bool HasProperty(string propertyName)
        {
            return properties.ContainsKey(propertyName);
        }

        #endregion

        #region Privates

        private bool VisibleOnScreen()
		{
			float width = Screen.width;
			float height = Screen.height;

			// Example: on an 800x600 screen the rect is 1000x750 starting at (-100,-75), so points
			// up to 12.5% of the size past any edge still count as visible.
			float newWidth = width * 1.25f;
			float newHeight = height * 1.25f;
			Rect inflatedScreenRect = new Rect((width - newWidth) * 0.5f, (height - newHeight) * 0.5f, newWidth, newHeight);
			Vector3 screenPoint = Camera.main.WorldToScreenPoint(position);
			// Rect.Contains with a Vector3 tests only x and y, so the depth returned by
			// WorldToScreenPoint is ignored.
			return inflatedScreenRect.Contains(screenPoint);
		}

		public void EnableColliders()
        {
			// Only the colliders found in Awake are switched; colliders added afterwards are
			// untouched.
			foreach (Collider2D collider in colliders)
			{
				collider.enabled = true;
			}
        }

		public void DisableColliders()
        {
			foreach (Collider2D collider in colliders)
			{
				collider.enabled = false;
			}
        }

		#endregion
	}
}
