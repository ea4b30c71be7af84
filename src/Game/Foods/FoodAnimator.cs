/*
 * Makes a food sprite's alpha blink up and down while the sprite is on screen, starting each
 * visible stretch from transparent. Awake switches the component off. The visibility callbacks
 * then switch it on and off, so Update runs only while the sprite is visible.
 */
namespace Game.Foods
{
    using UnityEngine;

    /// <summary>
    /// Makes a food object more attractable.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class FoodAnimator : MonoBehaviour
    {
        private const float INCREASE_ALPHA_DIRECTION = 1f;
        private const float DECREASE_ALPHA_DIRECTION = -1f;

        [Tooltip("The full blink duration in seconds.")]
        public float blinkDuration = 1f;
        [Tooltip("The minimum alpha value the sprite may achieve.")]
        [Range(0f, 1f)]
        public float minAlpha = 0.2f;

        private float alphaChangeDirection = INCREASE_ALPHA_DIRECTION;
        private Color currentColor;
        private float alphaChangePerSecond;
        private SpriteRenderer foodRenderer;

        private void Awake()
        {
            foodRenderer = GetComponent<SpriteRenderer>();
            // For a 1-second blink the rate is 2 per second, so alpha can rise from 0 to 1 and
            // fall back within the duration. With minAlpha 0.2 the bounce runs between 0.2 and
            // 0.99, so one cycle takes about 0.79 s. The rate is read only here, so later changes
            // to blinkDuration have no effect.
            alphaChangePerSecond = (2f / blinkDuration);
            enabled = false;
        }

        private void OnEnable()
        {
            currentColor = foodRenderer.color;
            currentColor.a = 0f;
            foodRenderer.color = currentColor;
        }

        private void Update()
        {
            currentColor.a += alphaChangeDirection * alphaChangePerSecond * Time.deltaTime;
            foodRenderer.color = currentColor;

            // Alpha is not clamped and can pass either bound by one frame's step before the
            // direction flips.
            if (currentColor.a >= 0.99f)
            {
                alphaChangeDirection = DECREASE_ALPHA_DIRECTION;
            }
            else if (currentColor.a <= minAlpha)
            {
                alphaChangeDirection = INCREASE_ALPHA_DIRECTION;
            }
        }

        private void OnBecameVisible()
        {
            enabled = true;
        }

        private void OnBecameInvisible()
        {
            enabled = false;
        }
    }
}
