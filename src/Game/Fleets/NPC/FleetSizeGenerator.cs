/*
 * Returns a random ship count from 1 up to, but excluding, Config.main.maxShipsInFleet.
 */
using UnityEngine;

namespace Game.Fleets.NPC
{
    public class FleetSizeGenerator
    {
        public int GetSize()
        {
            return Random.Range(1, Config.main.maxShipsInFleet);
        }
    }
}
