/*
 * Plays a tinted ship explosion. Run colors every child sprite, including those inactive at Awake,
 * activates the effect and sets the animator's ShipId to pick the animation. On disable, all
 * direct children are deactivated again.
 */
using UnityEngine;

namespace Game.Fleets
{
    public class ShipDestroyEffect : Effect
    {
        private SpriteRenderer[] particleRenderers;

        protected override void Awake()
        {
            base.Awake();
            particleRenderers = GetComponentsInChildren<SpriteRenderer>(true);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        public void Run(Color color, int animationId)
        {
            foreach (SpriteRenderer rend in particleRenderers)
            {
                rend.color = color;
            }

            gameObject.SetActive(true);
            animator.SetInteger("ShipId", animationId);
        }
    }
}
