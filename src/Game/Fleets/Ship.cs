/*
 * A physics ship that reports when it leaves or re-enters the moving area, fires bullets from its
 * own pool, and hides once per activation. Update compares its position with the moving area and
 * raises the danger-zone callbacks only on a change. Hide exits the danger zone first, optionally
 * posts SHIP_DESTROYED, raises OnShipHidden and then deactivates the object. Callers call Colorize
 * before Init.
 */
using Core;
using UnityEngine;

namespace Game.Fleets
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class Ship : GameEntity2D
    {
        public OnShipHiddenDelegate OnShipHidden;
        public OnShipEnterDangerZoneDelegate OnShipEnterDangerZone;
        public OnShipExitDangerZoneDelegate OnShipExitDangerZone;

        [Tooltip("Prefab to create ship bullets.")]
        public Bullet bulletPrefab;

        [Tooltip("Used set an initial bullet position when a shoot is performed.")]
        public Transform bulletSpawnPoint;

        [Tooltip("Used to select which destroy animation to play.")]
        public int animationId;

        private Rigidbody2D rigidBody;
        private SpriteRenderer spriteRenderer;
        private BulletsPool bulletsPool;

        /// <summary>
        /// True while the ship is outside the moving area. It is cleared in OnEnable, so a reused
        /// ship starts as inside and raises an enter event on its first Update outside.
        /// </summary>
        private bool insideDangerZone;

        public Fleet parentFleet { get; private set; }
        public bool alive { get; private set; }
        public Vector2 velocity
        {
            get => rigidBody.velocity;
            set => rigidBody.velocity = value;
        }

        protected override void Awake()
        {
            base.Awake();

            rigidBody = GetComponent<Rigidbody2D>();
            spriteRenderer = GetComponentInChildren<SpriteRenderer>(includeInactive: true);
        }

        private void OnEnable()
        {
            // Resetting alive lets a pooled ship be hidden again after it is taken from the pool.
            alive = true;
            insideDangerZone = false;
        }

        private void Update()
        {
            // Some ships do not disappear when they leave levels and can
            // return back so keep track of the ship's leaving/entering.
            if (Config.main.movingAreaBounds.Contains(position))
            {
                if (insideDangerZone)
                {
                    ExitDangerZone();
                }
            }
            else if (!insideDangerZone)
            {
                EnterDangerZone();
            }
        }

        private void EnterDangerZone()
        {
            insideDangerZone = true;
            OnShipEnterDangerZone?.Invoke(this);
        }

        private void ExitDangerZone()
        {
            insideDangerZone = false;
            OnShipExitDangerZone?.Invoke(this);
        }

        /// <summary>
        /// Must be called after Colorize, since bullets take the sprite color. Example: lifetime 2
        /// and cooldown 0.5 give (int)(4.0 + 0.5) + 1 = 5 bullets.
        /// </summary>
        public void Init()
        {
            var maxBulletsNumber = (int)(Config.main.bulletLifetime / 
                                          Config.main.minFleetShootCooldown + 0.5f) + 1;

            // The pool receives the sprite color as it is now; Shoot recolors each bullet anyway.
            bulletsPool = new BulletsPool(transform, spriteRenderer.color, maxBulletsNumber);
            bulletsPool.Fill(bulletPrefab);
        }

        public Color color { get; private set; }

        public void Colorize(Color color)
        {
            this.color = color;
            spriteRenderer.color = color;
        }

        public void SetParentFleet(Fleet fleet)
        {
            parentFleet = fleet;
        }

        public bool BelongTo(Fleet fleet)
        {
            return parentFleet == fleet;
        }

        public bool LastShipInFleet()
        {
            // Needs SetParentFleet to have been called, and is true only at a size of exactly 1.
            return parentFleet.size == 1;
        }

        public void Hide(bool showKillAnimation)
        {
            if (!alive)
                return;

            alive = false;

            if (insideDangerZone)
                ExitDangerZone();

            if (showKillAnimation)
                Notify(GameEvent.SHIP_DESTROYED, this);

            // Raised before deactivation; ShipsPool returns the ship to its pool from this
            // callback.
            OnShipHidden?.Invoke(this);
            gameObject.SetActive(false);
        }

        public void Shoot()
        {
            var bullet = bulletsPool.GetObject();
            bullet.position = bulletSpawnPoint.position;
            // Unparenting lets the bullet move on its own after leaving the ship.
            bullet.transform.parent = null;
            bullet.rotation = transform.rotation;
            bullet.SetParentFleet(parentFleet);
            // Alpha is forced to 1 so bullets stay opaque even while the ship's alpha is lowered,
            // as during the birth blinking.
            bullet.Colorize(new Color(color.r, color.g, color.b, 1f));
            bullet.gameObject.SetActive(true);
        }

        public void SetSortingOrder(int order)
        {
            spriteRenderer.sortingOrder = order;
        }

        public delegate void OnShipEnterDangerZoneDelegate(Ship ship);
        public delegate void OnShipExitDangerZoneDelegate(Ship ship);
        public delegate void OnShipHiddenDelegate(Ship ship);
    }
}
