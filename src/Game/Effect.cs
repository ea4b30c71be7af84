using UnityEngine;

namespace Game
{
    /// <summary>
    /// Base for pooled animated effects; the animation calls Finished when it ends so the owning
    /// pool can take the effect back.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class Effect : MonoBehaviour
    {
        public delegate void OnEffectFinishedDelegate (Effect effect);
        public OnEffectFinishedDelegate OnEffectFinished;

        protected Animator animator { get; private set; }

        protected virtual void Awake()
        {
            animator = GetComponent<Animator>();
        }

        /// <summary>
        /// Resetting on disable makes a reused effect start from the default animator state.
        /// </summary>
        protected virtual void OnDisable()
        {
            // This method rebinds the animator to the default state.
            animator.Rebind();
        }

        public void Finished()
        {
            // Run the method OnEffectFinished to notify the parent pool that the object should be added to queue.
            animator.Rebind();
            if (OnEffectFinished != null)
            {
                OnEffectFinished(this);
            }
        }
    }
}
