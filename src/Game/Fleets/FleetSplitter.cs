/*
 * Handles SPLIT_FLEET events by turning the last half of a fleet's ships into pooled corpses that
 * fly off in random directions. Each corpse prefab gets its own pool, filled in Start. A corpse
 * returns to its pool when its OnEaten event fires, and the pools stop filling when this object is
 * destroyed.
 */
using System.Collections.Generic;
using Core;
using Game.Foods;
using UnityEngine;

namespace Game.Fleets
{
    public class FleetSplitter : BaseGameEntity
    {
        private class ShipCorpsePool : ObjectsPoolWithDelayedFill<ShipCorpse>
        {
            private Transform corpsesContainer;

            public ShipCorpsePool(int size, Transform corpsesContainer) : base(size, 1)
            {
                this.corpsesContainer = corpsesContainer;
            }

            protected override void Setup(ShipCorpse corpse)
            {
                corpse.gameObject.SetActive(false);
                corpse.transform.parent = corpsesContainer;
                corpse.OnEaten += OnCorpseKilled;
            }

            private void OnCorpseKilled(Food food)
            {
                food.gameObject.SetActive(false);
                ReturnObject((ShipCorpse) food);
            }
        }

        [Tooltip("Possible ships corpses types.")]
        public ShipCorpse[] corpsesPrefabs;

        private Dictionary<ShipCorpse, ShipCorpsePool> corpsePools = new Dictionary<ShipCorpse, ShipCorpsePool>();

        private void Awake()
        {
            this.ListenTo<List<Ship>, ShipCorpse, Color>(GameEvent.SPLIT_FLEET, SplitFleet);
        }

        private void OnDestroy()
        {
            this.Ignore<List<Ship>, ShipCorpse, Color>(GameEvent.SPLIT_FLEET, SplitFleet);

            foreach (var pool in corpsePools.Values)
            {
                pool.CancelFill();
            }
        }

        private void Start()
        {
            foreach (var prefab in corpsesPrefabs)
            {
                // Each pool holds twice the largest fleet size. The corpse prefab in a split event
                // must be one of corpsesPrefabs, or the dictionary lookup in SplitFleet throws.
                var pool = new ShipCorpsePool(Config.main.maxShipsInFleet * 2, transform);
                pool.Fill(prefab);
                corpsePools.Add(prefab, pool);
            }
        }

        private void SplitFleet(List<Ship> ships, ShipCorpse shipCorpsePrefab, Color color)
        {
            // The count is fixed up front at half, rounded down: 7 ships give 3 corpses and leave
            // 4.
            var fleetSize = ships.Count / 2;

            for (var i = 0; i < fleetSize; i++)
            {
                // Always reads the last ship, so the loop needs each hidden ship to leave this
                // list, as the visible fleet state's OnShipHidden handler does for the list it
                // sends.
                var ship = ships[ships.Count - 1];
                var corpse = corpsePools[shipCorpsePrefab].GetObject();
                corpse.transform.position = ship.position;
                corpse.transform.rotation = ship.rotation;
                corpse.Colorize(color);
                corpse.gameObject.SetActive(true);
                // Each corpse gets a push of fixed speed in a random direction.
                corpse.AddForce(Random.insideUnitCircle.normalized * Config.main.shipCorpseInitialSpeed);
                ship.Hide(false);
            }
        }
    }
}
