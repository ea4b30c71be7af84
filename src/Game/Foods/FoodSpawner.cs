/*
 * Keeps food on the level in two rings around the world origin, a centre ring and an edge ring,
 * drawing all items from one shared pool. Each ring has its own distributor. The distributor's
 * coroutine periodically picks a new target count. The spawner's Update then lets the distributor
 * spawn food until its live count reaches that target. Counts fall only when food is eaten, so a
 * lowered target removes nothing.
 */
namespace Game.Foods
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Spawner of foods.
    /// </summary>
    public class FoodSpawner : MonoBehaviour
    {
        /// <summary>
        /// Algorithm which regulates food objects on the level.
        /// </summary>
        private class FoodDistributor
        {
            private FoodSpawner spawner;
            private int minFoodAmount;
            private int maxFoodAmount;

            private float minSpreadRadius;
            private float maxSpreadRadius;

            /// <summary>
            /// Live food that this distributor spawned and has not yet seen eaten.
            /// </summary>
            private int totalFood;
            private int currentFoodAmount;

            private bool currentFoodAmountAchieved;

            public FoodDistributor(FoodSpawner spawner, int minFoodAmount, int maxFoodAmount, float minSpreadRadius, float maxSpreadRadius)
            {
                this.spawner = spawner;
                this.minFoodAmount = minFoodAmount;
                this.maxFoodAmount = maxFoodAmount;
                this.minSpreadRadius = minSpreadRadius;
                this.maxSpreadRadius = maxSpreadRadius;
            }

            public void StartDistribution()
            {
                spawner.StartCoroutine(RespawnFood());
            }

            private void OnFoodEaten(Food food)
            {
                totalFood--;
                // Unsubscribing matters because the item goes back to the shared pool and may next
                // be spawned by the other distributor, which must not decrease this count.
                food.OnEaten -= OnFoodEaten;
            }

            public void Update()
            {
                if (!currentFoodAmountAchieved)
                {
                    // Makes one attempt per missing item. When the pool is empty SpawnFood returns
                    // null and the flag stays false, so the shortfall is retried next frame.
                    for (int i = totalFood; i < currentFoodAmount; i++)
                    {
                        Food food = spawner.SpawnFood(minSpreadRadius, maxSpreadRadius);
                        if (food != null)
                        {
                            ++totalFood;
                            food.OnEaten += OnFoodEaten;
                        }
                    }

                    currentFoodAmountAchieved = currentFoodAmount <= totalFood;
                }
            }

            private IEnumerator RespawnFood()
            {
                while (true)
                {
                    // Integer Range excludes the maximum, so with 25 and 50 the target is 25 to
                    // 49.
                    currentFoodAmount = UnityEngine.Random.Range(minFoodAmount, maxFoodAmount);
                    currentFoodAmountAchieved = currentFoodAmount <= totalFood;

                    var cooldown = UnityEngine.Random.Range(Config.main.minFoodUpdateRate, Config.main.maxFoodUpdateRate);
                    yield return new WaitForSeconds(cooldown);
                }
            }
        }

        [Tooltip("The prefab to instantiate the real food instances.")]
        public Food foodPrefab;

        private FoodPool foodPool; 
        private FoodDistributor centerDistributor;
        private FoodDistributor edgeDistributor;


        private void Start()
        {
            FillPool();
            CreateDistributors();
        }

        private void FillPool()
        {
            GameObject foodParentObject = new GameObject("Food");
            foodParentObject.transform.parent = transform;
            foodPool = new FoodPool(foodParentObject.transform, Config.main.maxFoodAmount);
            foodPool.Fill(foodPrefab);
        }

        private void CreateDistributors()
        {
            // Each ring gets half of the configured amounts; the shift rounds down, so a minimum
            // of 51 becomes 25.
            int minFoodAmount = Config.main.minFoodAmount >> 1;
            int maxFoodAmount = Config.main.maxFoodAmount >> 1;
            // With an area size of 100, the centre ring spans 2 to 25 units and the edge ring
            // spans 25 to 48.
            float centerDistributionMaxRadius = Config.main.levelMovingAreaSize * 0.25f;

            centerDistributor = new FoodDistributor(this, minFoodAmount, maxFoodAmount, 2f, centerDistributionMaxRadius);
            edgeDistributor = new FoodDistributor(this, minFoodAmount, maxFoodAmount, 
                centerDistributionMaxRadius, Config.main.levelMovingAreaSize * 0.5f - 2f);

            centerDistributor.StartDistribution();
            edgeDistributor.StartDistribution();
        }

        public Food SpawnFood(float minRadius, float maxRadius)
        {
            // GetObject can yield null; both this method and the distributor pass that case on.
            Food food = foodPool.GetObject();

            if (food != null)
            {
                SpawnFood(food, minRadius, maxRadius);
            }

            return food;
        }

        private void SpawnFood(Food food, float minRadius, float maxRadius)
        {
            food.gameObject.SetActive(true);

            Vector3 direction = UnityEngine.Random.insideUnitCircle.normalized;
            float distance = UnityEngine.Random.Range(minRadius, maxRadius);
            // Positioned relative to the world origin, not to this spawner, with z at 0.
            food.transform.position = (direction * distance);
            food.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 180f));
        }

        private void Update()
        {
            centerDistributor.Update();
            edgeDistributor.Update();
        }

        private void OnDestroy()
        {
            // Stops the pool's pending fill once the spawner is destroyed.
            foodPool.CancelFill();
        }
    }
}
