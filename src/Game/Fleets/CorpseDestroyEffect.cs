using UnityEngine;

namespace Game.Fleets
{
    /// <summary>
    /// A corpse explosion whose segments are all painted in the corpse colour and whose animation
    /// is picked by an animator integer.
    /// </summary>
    public class CorpseDestroyEffect : Effect
    {
        // This array us used to setup color of this effect segments.
        private SpriteRenderer[] particleRenderers;

        protected override void Awake()
        {
            base.Awake();
            // Inactive segments are included so that segments the animation shows later are
            // painted as well.
            particleRenderers = GetComponentsInChildren<SpriteRenderer>(includeInactive: true);
        }

        override protected void OnDisable()
        {
            base.OnDisable();

            // This raw deactivation is used to processed the case when the corpse is killed while we are playing the explosion animation.
            // In that case the animation state becomes idle but the corpse sprites are still visible.
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        
        public void Run(Color color, int animationId)
        {
            // We should paint all particles to the appropriate color.
            foreach (SpriteRenderer renderer in particleRenderers)
            {
                renderer.color = color;
            }

            // The effect is activated before the animator parameter is set, because OnDisable
            // rebinds the animator.
            gameObject.SetActive (true);

            animator.SetInteger("CorpseId", animationId);
        }
    }
}
