/*
 * The player's fleet. Init sets the birth color and starts a ship pool filling from the prefab;
 * once the pool reports its minimum ship count, the pool is attached and OnFleetReady fires. While
 * enabled, the fleet takes fire-button, stick and split events, and it posts size, scores, reload
 * progress and the danger-zone countdown as game events. Leaving the level only raises
 * OnUserFleetDestroyed, so the listener decides what follows.
 */
using UI.HUD;
using Core;
using UnityEngine;
using System.Collections;
using Core.Security;

namespace Game.Fleets.User
{
    [RequireComponent(typeof(FleetBirthState))]
    public class UserFleet : Fleet
    {
        public OnUserFleetReadyDelegate OnFleetReady;
        public OnUserFleetDestroyedDelegate OnUserFleetDestroyed;

        private UserShipsPool shipsPool;

        public FleetBirthState birthState { get; private set; }

        /// <summary>
        /// Reads the pool, so it is usable only after Init.
        /// </summary>
        public override Color color => shipsPool.color;

        protected override void Awake()
        {
            base.Awake();
            birthState = GetComponent<FleetBirthState>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            ListenTo(FireButtonEvent.BUTTON_DOWN, StartShoot);
            ListenTo(FireButtonEvent.BUTTON_RELEASED, StopShoot);
            ListenTo<Vector2>("Stick.Direction.Changed", SetMovingDirection);
            ListenTo(GameEvent.USER_FLEET_SPLIT, Split);

            // Posting full progress on enable shows the weapon as ready.
            Notify(GameEvent.USER_FLEET_RELOAD_PROGRESS_CHANGED, 1f);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Each subscription made in OnEnable is removed here, in reverse order.
            Ignore(GameEvent.USER_FLEET_SPLIT, Split);
            Ignore<Vector2>("Stick.Direction.Changed", SetMovingDirection);
            Ignore(FireButtonEvent.BUTTON_RELEASED, StopShoot);
            Ignore(FireButtonEvent.BUTTON_DOWN, StartShoot);
        }

        public void Init(Color color, int minimumShipsInPool)
        {
            birthState.SetColor(color);

            shipsPool = new UserShipsPool(this, color, Config.main.maxShipsInFleet, minimumShipsInPool, birthState);
            shipsPool.Fill(shipPrefab);
            shipsPool.OnMinimumShipsAmountCreated += OnMinimumShipsAmountCreated;

            Notify(GameEvent.USER_FLEET_COLOR_CHANGED, color);
        }
        
        protected virtual void OnMinimumShipsAmountCreated()
        {
            SetShipsPool(shipsPool);
            OnFleetReady?.Invoke(this);
        }

        protected override void AddShip()
        {
            base.AddShip();
            Notify(GameEvent.USER_FLEET_SIZE_UPDATED, size);
        }

        protected override void OnShipRemoved()
        {
            base.OnShipRemoved();
            Notify(GameEvent.USER_FLEET_SIZE_UPDATED, size);
        }

        private void OnDestroy()
        {
            // Stops a pool fill still running when the fleet is destroyed; the pool is null if
            // Init never ran.
            if (shipsPool != null)
                shipsPool.CancelFill();
        }

        protected override void OnEnterDangerZone()
        {
            base.OnEnterDangerZone();
            Notify(GameEvent.USER_FLEET_ENTER_DANGER_ZONE, Config.main.fleetDestroyCooldown);
        }

        protected override void OnExitDangerZone()
        {
            base.OnExitDangerZone();
            Notify(GameEvent.USER_FLEET_EXIT_DANGER_ZONE);
        }

        protected override void RemoveFromLevel()
        {
            // Does not call the base version.
            OnUserFleetDestroyed?.Invoke(this);
        }

        protected override IEnumerator WaitForReloadEnd()
        {
            float lastShootTime = Time.time;
            float cooldown = Config.main.minFleetShootCooldown;

            // Each ship above the initial number adds one step: a minimum of 0.5 s, initial 3,
            // step 0.1 and size 8 give 0.5 + 5 × 0.1 = 1.0 s.
            if (size > Config.main.initialShipsNumber)
            {
                cooldown += (size - Config.main.initialShipsNumber) * Config.main.shootCooldownIncreaseStep;
            }

            while (Time.time - lastShootTime <= cooldown)
            {
                // Progress climbs from 0 toward 1 each frame until the elapsed time passes the
                // cooldown, and a final 1 follows the loop.
                float progress = (Time.time - lastShootTime) / cooldown;
                Notify(GameEvent.USER_FLEET_RELOAD_PROGRESS_CHANGED, progress);

                yield return new WaitForEndOfFrame();
            }

            Notify(GameEvent.USER_FLEET_RELOAD_PROGRESS_CHANGED, 1f);
        }

        protected override IEnumerator WaitForDestroy()
        {
            float startTime = Time.time;
            // Counts down while the fleet stays in the danger zone: with a 5 s cooldown, 2 s in it
            // posts 3. Leaving the zone and running out both end with 0.
            while (IsFleetInDangerZone() && Time.time - startTime < Config.main.fleetDestroyCooldown)
            {
                Notify(GameEvent.USER_FLEET_DESTROY_COOLDOWN_CHANGED,
                       Config.main.fleetDestroyCooldown - (Time.time - startTime));

                yield return new WaitForEndOfFrame();
            }

            Notify(GameEvent.USER_FLEET_DESTROY_COOLDOWN_CHANGED, 0f);
        }

        public override void IncreaseKilledShipsNumber()
        {
            base.IncreaseKilledShipsNumber();
            // Scores are posted after the base method has updated them.
            Notify(GameEvent.USER_FLEET_SCORES_CHANGED, scores);
        }

        public override void IncreaseDestroyedFleetsNumber(int scoresForDestroyedFleet)
        {
            base.IncreaseDestroyedFleetsNumber(scoresForDestroyedFleet);
            Notify(GameEvent.USER_FLEET_SCORES_CHANGED, scores);
        }

        public delegate void OnUserFleetReadyDelegate(UserFleet fleet);
        public delegate void OnUserFleetDestroyedDelegate(UserFleet fleet);
    }
}
