/*
 * Spawns NPC fleets in answer to NPC_FLEET_SPAWN events, using one ship pool per ship prefab built
 * at Start. A spawn needs the fleet's pool to be free and large enough. It then takes a behavior
 * tree, binds pool and tree to the fleet and places it just outside the NPC viewport, toward where
 * the player is heading. OnFleetHidden undoes the binding, both when a spawned fleet hides and
 * when no free place is found.
 */
using BehaviorDesigner.Runtime;
using Core;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Fleets.NPC
{
    public class NPCFleetSpawner : BaseGameEntity
    {
        [Tooltip("Used to fill shared npc fleet ships pools.")]
        public Ship[] shipsPrefabs;

        [Tooltip("Used to generate a random position for the spawned fleets.")]
        public CameraViewport npcViewport;

        [Tooltip("The layers on borders game objects are located to prevent intersections between them and spawned fleets.")]
        public LayerMask obstaclesLayers;

        /// <summary>
        /// Lookups with fleet.shipPrefab need that prefab to be one of shipsPrefabs, since the
        /// indexer throws for a missing key.
        /// </summary>
        private Dictionary<Ship, NPCShipsPool> shipsPools = new Dictionary<Ship, NPCShipsPool>();

        private const int MAX_LOCATE_ATTEMPTS = 100;

        private void Awake()
        {
            ListenTo<NPCFleet>(GameEvent.NPC_FLEET_SPAWN, SpawnFleet);
        }

        private void OnDestroy()
        {
            Ignore<NPCFleet>(GameEvent.NPC_FLEET_SPAWN, SpawnFleet);
        }

        private void Start()
        {
            FillShipsPools();
        }

        private void FillShipsPools()
        {
            foreach (Ship shipPrefab in shipsPrefabs)
            {
                // Each prefab gets its own container object at the scene root, and a prefab listed
                // twice makes Add throw on the duplicate key.
                var poolParentObject = new GameObject(shipPrefab.name + "Container");
                var pool = new NPCShipsPool(poolParentObject.transform, Config.main.maxShipsInFleet);
                pool.Fill(shipPrefab);

                shipsPools.Add(shipPrefab, pool);
            }
        }

        private int GetTargetSize()
        {
            if (Environment.main.userFleet != null)
                return Environment.main.userFleet.size;

            // Integer Random.Range excludes the maximum, so with 10 as the maximum this gives 1 to
            // 9.
            return UnityEngine.Random.Range(1, Config.main.maxShipsInFleet);
        }

        private void SpawnFleet(NPCFleet fleet)
        {
            var pool = shipsPools[fleet.shipPrefab];
            // Only one fleet uses a pool at a time. totalShips counts the ships the pool has set
            // up, so a request is dropped while fewer ships than the fleet's size exist.
            if (pool.totalShips < fleet.size || pool.inUse)
                return;

            var targetSize = GetTargetSize();

            var treePool = NPCFleetBehaviorSource.main;
            var behavior = treePool.GetBehavior(targetSize);

            // With no tree left for the chosen tier, the fleet stays inactive and the pool stays
            // free.
            if (behavior != null)
            {
                pool.inUse = true;

                fleet.UsePool(pool);
                fleet.SetBehavior(behavior);
                // OnFleetHidden removes this handler again, so each spawn adds one subscription
                // and each hide or failed placement removes it.
                fleet.OnHidden += OnFleetHidden;

                // A fleet with no free place on the level is not shown, and its pool and tree
                // are given back.
                if (!LocateFleetOnLevel(fleet))
                {
                    OnFleetHidden(fleet);
                    return;
                }

                fleet.gameObject.SetActive(true);
            }
        }

        private void OnFleetHidden(NPCFleet fleet)
        {
            // Reverses SpawnFleet. It frees the pool, unbinds it and unsubscribes, then detaches
            // the tree through SetBehavior(null), which returns the previous tree, and gives that
            // tree back to the behavior source.
            var pool = shipsPools[fleet.shipPrefab];
            pool.inUse = false;

            fleet.UsePool(null);
            fleet.OnHidden -= OnFleetHidden;

            var oldTree = fleet.SetBehavior(null);

            var treesQueue = NPCFleetBehaviorSource.main;
            treesQueue.ReturnBehavior(oldTree);
        }

        /// <summary>
        /// Picks locations again until the fleet circle lies inside the moving area, shrunk by its
        /// radius, and touches no obstacle, and gives up after MAX_LOCATE_ATTEMPTS picks, as when
        /// the viewport lies past the border.
        /// </summary>
        private bool LocateFleetOnLevel(NPCFleet fleet)
        {
            var location = GetNewFleetLocation(fleet.radius);

            fleet.position = location.position;

            var restrictedBounds = Config.main.movingAreaBounds;
            // Shrinking the extents by the radius means a center inside these bounds keeps the
            // whole circle inside along x and y. With extents (50, 30) and radius 2, the center
            // must stay within (48, 28) of the area center.
            restrictedBounds.extents = new Vector3(restrictedBounds.extents.x - fleet.radius,
                                                   restrictedBounds.extents.y - fleet.radius);

            bool findNewLocation = !restrictedBounds.Contains(fleet.position) ||
                                    Physics2D.OverlapCircle(fleet.position, fleet.radius, (int)obstaclesLayers) != null;

            for (int attempt = 1; findNewLocation; attempt++)
            {
                if (attempt == MAX_LOCATE_ATTEMPTS)
                    return false;

                location = GetNewFleetLocation(fleet.radius);
                fleet.position = location.position;

                findNewLocation = !restrictedBounds.Contains(fleet.position) ||
                                   Physics2D.OverlapCircle(fleet.position, fleet.radius,
                                                          (int)obstaclesLayers) != null;
            }

            // The moving direction is set only after a spot passes, and it points from the chosen
            // viewport edge back inward.
            fleet.SetMovingDirection(location.orientation);
            return true;
        }

        private Vector3 GetTargetMovingDirection()
        {
            if (Environment.main.userFleet != null)
                return Environment.main.userFleet.movingDirection;

            // With a right direction, GetNewFleetLocation picks the right and bottom sides; with
            // up, it picks the left and top sides, since an angle of exactly 90 counts as neither.
            return (Random.Range(0, 2) == 0) ? Vector3.right : Vector3.up;
        }

        private Vector3 GetTargetPosition()
        {
            if (Environment.main.userFleet != null)
                return Environment.main.userFleet.position;

            return new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y);
        }

        private Location GetNewFleetLocation(float fleetRadius)
        {
            // An angle under 90 degrees means the direction has a positive x or y part, so the
            // fleet spawns ahead of the target. Moving at (-1, 0) gives 180 and 90 degrees,
            // selecting the left and bottom sides.
            bool spawnOnTheRightSideFromTarget = Vector3.Angle(Vector3.right, GetTargetMovingDirection()) < 90;
            bool spawnOnTheTopSideFromTarget = Vector3.Angle(Vector3.up, GetTargetMovingDirection()) < 90;

            Bounds areaBounds = Config.main.movingAreaBounds;

            Vector3 targetPosition = GetTargetPosition();
            Vector3 targetRealBounds = targetPosition +
                                        npcViewport.bounds.extents.x * (spawnOnTheRightSideFromTarget ?
                                                                       Vector3.right : -Vector3.right);

            // The side flips when the point half a viewport width from the target on that side
            // lies outside the area. A target at x = 45, half width 10 and area edge x = 50 tests
            // 55 and spawns left.
            if (!areaBounds.Contains(targetRealBounds))
                spawnOnTheRightSideFromTarget = !spawnOnTheRightSideFromTarget;

            targetRealBounds = targetPosition +
                              npcViewport.bounds.extents.y * (spawnOnTheTopSideFromTarget ? 
                                                             Vector3.up : -Vector3.up);

            if (!areaBounds.Contains(targetRealBounds))
                spawnOnTheTopSideFromTarget = !spawnOnTheTopSideFromTarget;

            float positionX;
            float positionY;
            Vector3 orientation;
            // True puts the fleet past the top or bottom edge with x random in the chosen half;
            // false puts it past the left or right edge. The radius offset keeps the circle just
            // outside: top edge y = 6 and radius 1 give y = 7, heading down.
            bool horizontalSide = UnityEngine.Random.Range(0, 2) == 1;

            if (horizontalSide)
            {
                if (spawnOnTheRightSideFromTarget)
                    positionX = UnityEngine.Random.Range(npcViewport.bounds.center.x, npcViewport.bounds.max.x);
                else
                    positionX = UnityEngine.Random.Range(npcViewport.bounds.min.x, npcViewport.bounds.center.x);

                if (spawnOnTheTopSideFromTarget)
                {
                    positionY = npcViewport.bounds.max.y + fleetRadius;
                    orientation = -Vector3.up;
                }
                else
                {
                    positionY = npcViewport.bounds.min.y - fleetRadius;
                    orientation = Vector3.up;
                }
            }
            else
            {
                if (spawnOnTheTopSideFromTarget)
                    positionY = UnityEngine.Random.Range(npcViewport.bounds.center.y, npcViewport.bounds.max.y);
                else
                    positionY = UnityEngine.Random.Range(npcViewport.bounds.min.y, npcViewport.bounds.center.y);

                if (spawnOnTheRightSideFromTarget)
                {
                    positionX = npcViewport.bounds.max.x + fleetRadius;
                    orientation = -Vector3.right;
                }
                else
                {
                    positionX = npcViewport.bounds.min.x - fleetRadius;
                    orientation = Vector3.right;
                }
            }

            return new Location(){ position = new Vector3(positionX, positionY), orientation = orientation };
        }

        private struct Location
        {
            public Vector3 position;
            public Vector3 orientation;
        }

        public class BehaviorTreePool : ObjectsPoolWithImmediateFill<BehaviorTree>
        {
            private Transform treeParent;

            public BehaviorTreePool(Transform treeParent, int size) : base(size)
            {
                this.treeParent = treeParent;
            }

            protected override void Setup(BehaviorTree tree)
            {
                tree.transform.parent = treeParent;
            }
        }
    }
}
