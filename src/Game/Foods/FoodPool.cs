namespace Game.Foods
{
    using UnityEngine;
    using Core;

    /// <summary>
    /// Pool of foods.
    /// </summary>
    public class FoodPool : ObjectsPoolWithDelayedFill<Food>
    {
        private Transform foodParent;

        /// <summary>
        /// Constructs an instance of the class.
        /// </summary>
        /// <param name="foodParent">The parent of the food objects.</param>
        /// <param name="size">A size of the pool.</param>
        public FoodPool(Transform foodParent, int size)
            : base(size, 1)
        {
            this.foodParent = foodParent;
        }

        protected override void Setup(Food food)
        {
            food.transform.parent = foodParent;
            // The pool subscribes once at creation and takes food back whenever it is eaten.
            food.OnEaten += OnFoodEaten;
            food.gameObject.SetActive(false);
            // Colour is picked once per pooled object, so reused food keeps its colour.
            food.Colorize(GetFoodColor());
        }

        private void OnFoodEaten(Food food)
        {
            // Deactivated and reparented before going back to the pool, undoing any reparenting
            // while in play.
            food.gameObject.SetActive(false);
            food.transform.parent = foodParent;
            ReturnObject(food);
        }

        private static Color GetFoodColor()
        {
            // The integer Range excludes the upper bound, so every index is valid.
            int colorIndex = Random.Range(0, Config.main.foodColors.Length);

            return Config.main.foodColors[colorIndex];
        }
    }
}
