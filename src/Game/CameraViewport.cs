/*
 * Sizes this object's BoxCollider2D to the main camera's visible area, scaled by scaleFactor, and
 * exposes its world bounds, which are only meaningful after Start has run.
 */
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof (BoxCollider2D))]
    public class CameraViewport : MonoBehaviour
    {
        public Bounds bounds
        {
            get { return viewportCollider.bounds; }
        }

        [Tooltip ("The factor which is multiplies on the screen edge lengthes to increase/decrease the vieport area.")]
        public float scaleFactor = 1.0f;

        private BoxCollider2D viewportCollider;

        private void Start()
        {
            viewportCollider = GetComponent<BoxCollider2D>();

            // Calculate the corner point of the viewport.
            Vector2 cornerPositionInViewportCoordinates = new Vector2(1, 1);
            Vector2 cornerPositionInWorldCoordinates = Camera.main.ViewportToWorldPoint(cornerPositionInViewportCoordinates);
            // Doubling the top-right viewport corner gives width and height, e.g. a corner at (8,
            // 5) with scale 1.5 gives 24 by 15.
            viewportCollider.size = new Vector2(
                cornerPositionInWorldCoordinates.x * 2.0f * scaleFactor,
                cornerPositionInWorldCoordinates.y * 2.0f * scaleFactor);
        }
    }
}
