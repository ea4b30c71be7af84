/*
 * Sizes and places the level backdrop around the square moving area from Config. The backdrop
 * sprite is stretched to 1.5 times the area, and its material gets the area limits so the shader
 * can paint the outside as danger zone. The corner and edge sprites are laid on the area border.
 * It reads Config.main, which Config.Awake sets before this Start runs in the same scene load.
 */
using UnityEngine;

namespace Game
{
    public class Background : MonoBehaviour
    {
        [Tooltip ("Sprite which is the top left corner edge of the moving area.")]
        public SpriteRenderer topLeftCorner;
        [Tooltip ("Sprite which is the top right corner edge of the moving area.")]
        public SpriteRenderer topRightCorner;
        [Tooltip ("Sprite which is the bottom left corner edge of the moving area.")]
        public SpriteRenderer bottomLeftCorner;
        [Tooltip ("Sprite which is the bottom right corner edge of the moving area.")]
        public SpriteRenderer bottomRightCorner;
        [Tooltip ("Sprite which is the left edge of the moving area.")]
        public SpriteRenderer leftEdge;
        [Tooltip ("Sprite which is the top edge of the moving area.")]
        public SpriteRenderer topEdge;
        [Tooltip ("Sprite which is the right edge of the moving area.")]
        public SpriteRenderer rightEdge;
        [Tooltip ("Sprite which is the bottom edge of the moving area.")]
        public SpriteRenderer bottomEdge;

        // This constant specifies how much the danger area should be extended relative to moving area.
        private const float DANGER_AREA_SIZE_EXTENSION_FACTOR = 1.5f;

        private void Start()
        {
            // Setup the background size fitting the moving area.
            float backgroundSize = Config.main.levelMovingAreaSize * DANGER_AREA_SIZE_EXTENSION_FACTOR;
            SpriteRenderer backgroundSprite = GetComponent <SpriteRenderer>();
            backgroundSprite.size = new Vector2 (backgroundSize, backgroundSize);

            // Tell to the shader that we have the danger area not the normal one. The shader then changes color and shape.
            float halfOfMovingArea = Config.main.levelMovingAreaSize * 0.5f;
            // Limits are symmetric around zero, matching Config.movingAreaBounds centered at the
            // origin; for an area of 300 they run from -150 to 150.
            backgroundSprite.material.SetFloat("_LeftLimit", -halfOfMovingArea);
            backgroundSprite.material.SetFloat("_RightLimit", halfOfMovingArea);
            backgroundSprite.material.SetFloat("_BottomLimit", -halfOfMovingArea);
            backgroundSprite.material.SetFloat("_TopLimit", halfOfMovingArea);

            // Setup angle sprites.
            topLeftCorner.transform.localPosition = new Vector3 (-halfOfMovingArea, halfOfMovingArea);
            topRightCorner.transform.localPosition = new Vector3 (halfOfMovingArea, halfOfMovingArea);
            bottomLeftCorner.transform.localPosition = new Vector3 (-halfOfMovingArea, -halfOfMovingArea);
            bottomRightCorner.transform.localPosition = new Vector3 (halfOfMovingArea, -halfOfMovingArea);

            // Setup the edge sprites size.
            float edgeLength = Config.main.levelMovingAreaSize - topLeftCorner.sprite.bounds.size.x;
            // Thickness comes from the left edge sprite only and is reused for all four edges.
            float edgeWidth = leftEdge.sprite.bounds.size.y;

            // Setup the left edge size and position.
            leftEdge.transform.localPosition = new Vector3 (-halfOfMovingArea, 0.0f);
            leftEdge.size = new Vector3 (edgeLength, edgeWidth);
            rightEdge.transform.localPosition = new Vector3 (halfOfMovingArea, 0.0f);
            rightEdge.size = new Vector3 (edgeLength, edgeWidth);
            topEdge.transform.localPosition = new Vector3 (0.0f, halfOfMovingArea);
            topEdge.size = new Vector3 (edgeLength, edgeWidth);
            bottomEdge.transform.localPosition = new Vector3 (0.0f, -halfOfMovingArea);
            bottomEdge.size = new Vector3 (edgeLength, edgeWidth);
        }
    }
}
