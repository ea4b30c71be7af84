/*
 * A food item on the level. Kill raises the global food-destroyed event, then marks the item dead
 * and calls OnEaten. OnEaten's subscribers return the item to its pool or update their counts.
 */
namespace Game.Foods
{
    using UnityEngine;
    using Core;

    using Ships;

    /// <summary>
    /// Instance of a food on level.
    /// </summary>
    public class Food : BaseGameEntity
    {
        public delegate void OnEatenDelegate(Food food);
        public OnEatenDelegate OnEaten;

        protected SpriteRenderer spriteRenderer { get; private set; }

        public bool alive { get; private set; }
  
        protected virtual void Awake()
        {
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }

        protected virtual void OnEnable()
        {
            // Pooled food is reactivated rather than recreated, so every activation brings it back
            // to life.
            alive = true;
        }

        public void Kill()
        {
            NotifyFoodHasBeenEaten();
            RemoveFromLevel();
        }

        /// <summary>
        /// Protected and silent, so subclasses can take food off the level without raising
        /// FOOD_DESTROYED.
        /// </summary>
        protected void RemoveFromLevel()
        {
            alive = false;

            if (OnEaten != null)
            {
                OnEaten(this);
            }
        }

        protected virtual void NotifyFoodHasBeenEaten()
        {
            this.Notify<Food>(GameEvent.FOOD_DESTROYED, this);
        }

        public void Colorize(Color color)
        {
            spriteRenderer.color = color;
        }

        /// <summary>
        /// Reads the renderer found in Awake, so it must not be used before Awake has run.
        /// </summary>
        public Color color
        {
            get { return spriteRenderer.color; }
        }
    }
}
