/*
 * A ship corpse that can be eaten as food and pushed by impulses, and that fades to corpseAlpha on
 * enable. A child renderer reports camera visibility. Once no camera sees the corpse, a
 * disappearCooldown timer starts; it stops if the corpse becomes visible again. When it runs out,
 * the corpse posts CORPSE_DISAPPEAR and is removed from the level.
 */
using Core;
using Game.Foods;
using System.Collections;
using UnityEngine;

namespace Game.Fleets
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class ShipCorpse : Food
    {
        [Tooltip("Corpse should be semi transparent. This specifies its transparency value.")]
        [Range(0f, 1f)]
        public float corpseAlpha;

        [Tooltip("Transition duration from the active ships state (not transparent) to a corpse state (semi transparent)")]
        public float appearanceDuration;

        [Tooltip("Used to select which destroy animation to play.")]
        public int animationId;

        private Rigidbody2D corpseRigidbody;

        [Tooltip("Pause in seconds before the corpse will be removed from the scene after hi has become invisible in the main camera.")]
        public float disappearCooldown = 3f;

        protected override void Awake()
        {
            base.Awake();

            corpseRigidbody = GetComponent<Rigidbody2D>();

            // Needs a ShipCorpseRenderer in the children; the subscriptions are made once for the
            // object's lifetime.
            var corpseRenderer = GetComponentInChildren<ShipCorpseRenderer>();
            corpseRenderer.OnCorpseBecameVisible += OnCorpseBecameVisible;
            corpseRenderer.OnCorpseBecameInvisible += OnCorpseBecameInvisible;
        }

        public void AddForce(Vector2 force)
        {
            corpseRigidbody.AddForce(force, ForceMode2D.Impulse);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            StartCoroutine(AppearOnScreen());
        }

        private IEnumerator AppearOnScreen()
        {
            // The rate comes from the starting alpha: going from 1 to 0.4 over 2 s is 0.3 per
            // second, and the loop ends on the first frame at or below corpseAlpha.
            float alphaChangePerSecond = (spriteRenderer.color.a - corpseAlpha) / appearanceDuration;
            while (spriteRenderer.color.a > corpseAlpha)
            {
                var color = spriteRenderer.color;
                color.a -= alphaChangePerSecond * Time.deltaTime;

                spriteRenderer.color = color;
                yield return new WaitForEndOfFrame();
            }
        }

        protected override void NotifyFoodHasBeenEaten()
        {
            Notify(GameEvent.CORPSE_DESTROYED, this);
        }
        
        private void OnCorpseBecameVisible()
        {
            // Stopping by name only reaches coroutines started with that name string, so this must
            // stay paired with the string StartCoroutine below.
            StopCoroutine("WaitForCorpseDisappear");
        }
        
        private void OnCorpseBecameInvisible()
        {
            // Unity cannot start a coroutine on an inactive object.
            if (gameObject.activeInHierarchy)
                StartCoroutine("WaitForCorpseDisappear");
        }
        
        private IEnumerator WaitForCorpseDisappear()
        {
            yield return new WaitForSeconds(disappearCooldown);
            Notify(GameEvent.CORPSE_DISAPPEAR);
            RemoveFromLevel();
        }
    }
}
