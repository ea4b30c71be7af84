using Core;
using Game.Foods;
using System.Collections;
using UnityEngine;

namespace Game.Fleets
{
    /// <summary>
    /// A pooled bullet that flies straight, hits enemy ships or food, and hides itself on a hit or
    /// after Config.main.bulletLifetime seconds.
    /// </summary>
    [RequireComponent(typeof(Collider2D))]
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(SpriteRenderer))]
    public class Bullet : GameEntity2D
    {
        public delegate void OnBulletHiddenDelegate(Bullet bullet);
        public OnBulletHiddenDelegate OnBulletHidden;

        private Rigidbody2D rigidBody;
        private SpriteRenderer spriteRenderer;
        private Fleet parentFleet;

        protected override void Awake()
        {
            base.Awake();
            rigidBody = GetComponent<Rigidbody2D>();
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void SetParentFleet(Fleet fleet)
        {
            parentFleet = fleet;
        }

        public void Colorize(Color color)
        {
            spriteRenderer.color = color;
        }

        /// <summary>
        /// The timer restarts on each enable, so every reuse from the pool gets a full lifetime.
        /// </summary>
        private void OnEnable()
        {
            // Setup the coroutine which should hide the bullet after the bullet lifetime ends.
            StartCoroutine (WaitForLifeTimeEnd());
        }

        private IEnumerator WaitForLifeTimeEnd()
        {
            // Process the simple case when there is no hit.
            yield return new WaitForSeconds(Config.main.bulletLifetime);
            Hide();
        }

        private void FixedUpdate()
        {
            // We should slow down each bullet if the fleet is large enough.
            float bulletMaxSpeed = Config.main.maxBulletSpeed;
            // Speed drops only past the starting fleet size; with a 100 ship fleet and 3 to start
            // it is 20 - 97 * 0.00625, about 19.39.
            if (parentFleet.size > Config.main.initialShipsNumber)
            {
                bulletMaxSpeed -= (parentFleet.size - Config.main.initialShipsNumber) * Config.main.bulletSlowDownSpeed;
            }
            // Velocity is set every physics step so speed follows the fleet size as the fleet
            // grows or shrinks.
            rigidBody.velocity = forward * bulletMaxSpeed;
        }

        private void Hide()
        {
            // Stop executing of all coroutines. And hide currently to pass it to the pool.
            StopAllCoroutines();
            gameObject.SetActive(false);

            // Send the notification to the owning pool.
            if (OnBulletHidden != null)
            {
                OnBulletHidden(this);
            }
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            // Check the case when the target was already killed.
            if (gameObject.activeInHierarchy)
            {
                // If we are hitting the enemy ship.
                if (collision.CompareTag("Ship"))
                {
                    ProcessShipHit(collision.GetComponent<Ship>());
                }

                // Or the food.
                else if (collision.CompareTag("Food"))
                {
                    ProcessFoodHit(collision.GetComponent<Foods.Food>());
                }
            }
        }

        private void ProcessShipHit(Ship ship)
        {
            // We can't hit our ship or already destroyed ship.
            if (!ship.BelongTo(parentFleet) && ship.alive)
            {
                parentFleet.KillNewObject();
                parentFleet.IncreaseKilledShipsNumber();

                // This runs before the ship is hidden, while the ship still counts in its fleet.
                if (ship.LastShipInFleet())
                {
                    if (parentFleet == Environment.main.userFleet)
                    {
                        Notify<string>(GameEvent.USER_FLEET_DESTROYED_ENEMY, ship.parentFleet.name);
                    }
                    parentFleet.IncreaseDestroyedFleetsNumber(ship.parentFleet.award);
                }

                ship.Hide(showKillAnimation: true);
                Hide();
            }
        }

        private void ProcessFoodHit(Food food)
        {
            if (food.alive)
            {
                food.Kill();
                parentFleet.KillNewObject();
                Hide();
            }
        }
    }

    // Bullets pool is the specific pool for bullets. This pool is responsible for using the minimal suitable number of bullets and their memory.
    public class BulletsPool : Core.ObjectsPoolWithDelayedFill<Bullet>
    {
        private Transform parent;
        private Color color;

        // To create a new bullets pool the caller should specify the pool parent and its size and the bullet color.
        public BulletsPool(Transform parent, Color color, int size) : base (size, 1)
        {
            this.parent = parent;
            this.color = color;
        }

        override protected void Setup(Bullet bullet)
        {
            bullet.gameObject.SetActive(false);
            bullet.transform.parent = parent;
            bullet.OnBulletHidden = OnBulletHidden;
            bullet.Colorize(color);
        }

        private void OnBulletHidden (Bullet bullet)
        {
            // Clearing the fleet means a pooled bullet must be given a fleet before it is enabled,
            // since FixedUpdate reads it.
            bullet.SetParentFleet(null);
            bullet.transform.parent = parent;
            bullet.gameObject.SetActive (false);
            ReturnObject (bullet);
        }
    }
}
