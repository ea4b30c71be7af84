/*
 * Ship pool for NPC fleets: ships start white, sit under one container and are counted in
 * totalShips, and the spawner uses inUse to lend the pool to one fleet at a time.
 */
using UnityEngine;

namespace Game.Fleets.NPC
{
    public class NPCShipsPool : ShipsPool
    {
        private Transform shipsContainer;

        public NPCShipsPool(Transform shipsContainer, int size) : base(Color.white, size)
        {
            this.shipsContainer = shipsContainer;
        }

        protected override void Setup(Ship ship)
        {
            base.Setup(ship);
            ship.transform.parent = shipsContainer;
            totalShips++;
        }

        public int totalShips { get; private set; }
        public bool inUse { get; set; }
    }
}
