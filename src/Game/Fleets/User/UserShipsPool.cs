/*
 * Ship pool for the player's fleet. It attaches each ship it sets up to the owning fleet and hands
 * that ship to the birth state. It raises a one-time signal once a set number of ships has been
 * set up.
 */
namespace Game.Fleets.User
{
    using UnityEngine;

    using Core;
   
    /// <summary>
    /// Pool of user ships.
    /// </summary>
    public class UserShipsPool : ShipsPool
    {
        public delegate void OnMinimumShipsAmountCreatedDelegate();
        public OnMinimumShipsAmountCreatedDelegate OnMinimumShipsAmountCreated;

        private UserFleet parentFleet;
        private FleetBirthState birthState;

        int totalCreatedShips;
        int minimumShipsInPool;

        public UserShipsPool(UserFleet parentFleet, Color color, int size, int minimumShipsInPool, FleetBirthState birthState) : base(color, size)
        {
            this.parentFleet = parentFleet;
            this.minimumShipsInPool = minimumShipsInPool;
            this.birthState = birthState;
        }

        protected override void Setup(Ship ship)
        {
            base.Setup(ship);
            ship.SetParentFleet(parentFleet);
            ship.transform.parent = parentFleet.transform;
            birthState.AddShip(ship);

            // Pre-increment with an equality test fires exactly once, when the count reaches the
            // minimum. A minimum of zero or less never fires, because the counter is already 1
            // after the first ship.
            if (++totalCreatedShips == minimumShipsInPool)
            {
                if (OnMinimumShipsAmountCreated != null)
                {
                    OnMinimumShipsAmountCreated();
                }
            }
        }
    }
}
