/*
 * Holds the game's inspector tuning values and publishes one instance through the static main,
 * which the rest of the game reads. The first Config to wake becomes main, survives scene loads,
 * and derives the moving area size and bounds from fleet speed and travel duration; any later copy
 * destroys its own object. Derived values stay zero until that Awake runs.
 */
using Core.Security;
using System;
using UnityEngine;

namespace Game
{
    public class Config : MonoBehaviour
    {
        [Header("Fleet Settings")]
        [Tooltip("The maximum size a single fleet can achieve.")]
        public int maxShipsInFleet = 100;
        /// <summary>
        /// Besides movement, this feeds the moving area size computed in Awake.
        /// </summary>
        [Tooltip("The fleet moving speed.")]
        public float fleetSpeed = 10.0f;
        [Tooltip("The single fleet ship angular speed.")]
        public float shipAngularSpeed = 720.0f;
        [Tooltip("Each new ship slows down the general fleet speed on this amount of units per second.")]
        public float shipSlowDownContribution = 0.06f;
        [Tooltip("The fleet moving speed just after split.")]
        public float fleetExtraSpeed = 30.0f;
        [Tooltip("Duration in seconds of the fleet movement with the extra speed after its split.")]
        public float fleetExtraMoveDuration = 2.0f;
        [Tooltip("Time in seconds during which a newly spawned fleet is protected from the weapon of other fleets.")]
        public float fleetBirthDuration = 3.0f;
        [Tooltip("When the fleet is just spawned it blinks. The duraion in seconds of one blink is specified by this parameter.")]
        public float fleetBlinkingDuration = 0.5f;
        [Tooltip("To separate fleet ships from each other we should determing the neighbour ships. Ships less than this distance apart are neighbors.")]
        public float neighborShipsDistance = 10.0f;
        [Tooltip("How fast overalpped ships moves away from each other.")]
        public float shipsSeparationSpeed = 4.0f;
        /// <summary>
        /// Also the threshold in Bullet.FixedUpdate: only ships beyond this count slow bullets
        /// down.
        /// </summary>
        [Tooltip("The total number of ships in a new fleet.")]
        public int initialShipsNumber = 3;
        [Tooltip("Initial pause in seconds between shoots.")]
        public float minFleetShootCooldown = 1.0f;
        [Tooltip("When a new ship is added to a fleet its shoot cooldown should increase.")]
        public float shootCooldownIncreaseStep = 0.025f;
        [Tooltip("Ships corpses created after a fleet split initial speed which is used to create a random ship corpses spread.")]
        public float shipCorpseInitialSpeed = 35.0f;

        [Header("Bullets Settings")]
        [Tooltip("The initial moving bullet speed.")]
        public float maxBulletSpeed = 20.0f;
        /// <summary>
        /// Bullet speed is maxBulletSpeed minus this times the ships above initialShipsNumber,
        /// recomputed every physics step; a 100-ship fleet fires at 20 - 97 × 0.00625 ≈ 19.39.
        /// </summary>
        [Tooltip("Each time a new ship is added to a fleet its bullets speed should decrease.")]
        public float bulletSlowDownSpeed = 0.00625f;
        /// <summary>
        /// Bullet starts this wait each time it is enabled and hides itself when it ends, unless a
        /// hit hid it first.
        /// </summary>
        [Tooltip("The time in seconds after a shoot during which a single bullet is visible on the screen.")]
        public float bulletLifetime = 3.0f;

        /// <summary>
        /// Side length of the square moving area; written only by the main instance's Awake and
        /// zero before that.
        /// </summary>
        public float levelMovingAreaSize { private set; get; }
        /// <summary>
        /// Centered on the world origin with extents of half the side, e.g. -150 to 150 on both
        /// axes for a side of 300.
        /// </summary>
        public Bounds movingAreaBounds { private set; get; }
        [Header("Level Settings")]
        [Tooltip("The duration of the fleet travelling from one edge of the level to another in seconds.")]
        [Range(30.0f, 120.0f)]
        public float alongLevelTravelDuration = 30.0f;
        [Tooltip("The number of moving zone belts to spread the food and fleets.")]
        public int totalMovingAreaBelts = 3;
        [Tooltip("The total number of first places which should be shown in the leaderboard.")]
        public int totalLeadersInLeaderboard = 5;
        [Tooltip("The minimum duration in seconds from the game start while the user receives weak enemies.")]
        public float minNoviceStateDuration = 30.0f;
        [Tooltip("The maximum duration in seconds from the game start while the user receives weak enemies.")]
        public float maxNoviceStateDuration = 60.0f;
        [Tooltip("How many scores a fleet receives when it has killed some enemy ship.")]
        public int scoresForKilledShip = 1;
        [Tooltip("How many scores a fleet receives when it has destroyed some enemy ship.")]
        public int scoresForDestroyedFleet = 5;
        [Tooltip("How many scores a fleet receives when it has killed the fleet which takes the first place in the leaderboard.")]
        public int scoresFor1stPlaceShip = 350;
        [Tooltip("How many scores a fleet receives when it has killed the fleet which takes the second place in the leaderboard.")]
        public int scoresFor2ndPlaceShip = 250;
        [Tooltip("How many scores a fleet receives when it has killed the fleet which takes the third place in the leaderboard.")]
        public int scoresFor3rdPlaceShip = 200;
        [Tooltip("How many scores a fleet receives when it has killed the fleet which takes the forth place in the leaderboard.")]
        public int scoresFor4thPlaceShip = 150;
        [Tooltip("How many scores a fleet receives when it has killed the fleet which takes the fifth place in the leaderboard.")]
        public int scoresFor5thPlaceShip = 100;

        [Header("AI Settings")]
        [Tooltip("The total number of npc fleets which should be on the level simultaneously.")]
        public int totalNPCEnemiesOnLevel = 80;
        [Tooltip("How often to update the number of fleet enemis on the level in seconds.")]
        public float npcAmountUpdateRate = 60.0f;
        [Tooltip("The minimum number of visible npc fleets the simulation should keep.")]
        public int minVisibleNPCFleets = 3;
        [Tooltip("The maximum number of visible npc fleets the simulation should keep.")]
        public int maxVisibleNPCFleets = 5;
        [Tooltip("The visible npc amount update rate in seconds.")]
        public float totalVisibleNpcUpdateRate = 0.5f;

        [Header("Food Settings")]
        [Tooltip("Minimum pause between food amount update in seconds.")]
        public float minFoodUpdateRate = 1.0f;
        [Tooltip("Maximum pause between food amount update in seconds.")]
        public float maxFoodUpdateRate = 5.0f;
        [Tooltip("Miminum number of food on the level.")]
        public int minFoodAmount = 100;
        [Tooltip("Maximum number of food on the level.")]
        public int maxFoodAmount = 200;
        [Tooltip("Distribution of food by the area belts. Each element specifies the percent from the maximum food amount that should be instantiated in a correstponding belt.")]
        public float[] staticFoodDistribution;

        [Header("Danger Zone Settings")]
        [Tooltip("A pause in seconds to let the user understand that its fleet is in the danger area.")]
        public float fleetDestroyCooldown = 1.0f;
        [Tooltip("A pause in seconds between the first and the second ship in fleet destroy.")]
        public float maxCooldownBetweenShipDestroy = 0.5f;
        [Tooltip("The step in seconds how the destroy ship cooldown decreses while a fleet ships is destroying.")]
        public float destroyShipCooldownDecreaseStep = 0.1f;

        [Header("View ads video settings")]
        [Tooltip("The size of the fleet the user starts a new game after he has watched the whole reward video ad.")]
        public int rewardVideoAdAward = 15;

        [Header("Ship Colors")]
        [Tooltip("Possible ships colors in the game. When the ship is spawned its color selects randomly.")]
        public Color[] shipsColors;

        [Header("Food Colors")]
        [Tooltip("Possible food colors in the game. When the food is spawned its color selects randomly.")]
        public Color[] foodColors;

        [Header("Store Settings")]
        [Tooltip("Prices for ship. Element 0 - for the first ship, Element 1 - for the second and so on. The price 0 means unlocked ship.")]
        public int[] shipPrices;

        /// <summary>
        /// Static and shared by every caller; null until the first Config wakes, and only assigned
        /// while it is null.
        /// </summary>
        public static Config main;
        private void Awake()
        {
            // Because main persists across scene loads, a reloaded scene's own Config takes the
            // else branch, so the first instance's values stay in effect.
            if (main == null)
            {
                main = this;
                // Keeps the whole game object alive across scene loads so main stays valid.
                DontDestroyOnLoad(gameObject);

                // Distance a fleet covers in the travel duration: 10 × 30 = 300 with the defaults.
                // Computed once, so later edits to fleetSpeed or alongLevelTravelDuration do not
                // change it.
                levelMovingAreaSize = fleetSpeed * alongLevelTravelDuration;
                movingAreaBounds = new Bounds(new Vector3(0, 0), new Vector3(levelMovingAreaSize, levelMovingAreaSize));
            }
            else
            {
                // Destroys the whole game object, not only this component, so anything else on a
                // duplicate's object goes with it.
                Destroy(gameObject);
            }
        }
    }
}
