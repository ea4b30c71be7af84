/*
 * Particle effect for eaten food: Run tints every child sprite, inactive ones included, with the
 * given colour, then activates the object.
 */
namespace Game.Foods
{
    using UnityEngine;

    /// <summary>
    /// Play when food is eaten.
    /// </summary>
    public class FoodDestroyEffect : Effect
    {
        private SpriteRenderer[] particleRenderers;

        protected override void Awake()
        {
            base.Awake();
            particleRenderers = GetComponentsInChildren<SpriteRenderer>(true);
        }

        public void Run(Color color)
        {
            foreach (SpriteRenderer renderer in particleRenderers)
            {
                renderer.color = color;
            }

            gameObject.SetActive(true);
        }
    }
}
