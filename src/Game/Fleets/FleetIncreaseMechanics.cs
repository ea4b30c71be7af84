/*
 * Decides whether a kill should grow the fleet. Below 10 ships every kill does; at larger sizes,
 * one kill out of every size / 5 counted since the last reset does.
 */
namespace Game.Fleets
{
    public class FleetIncreaseMechanics
    {
        private int totalKilledObjectsSinceLastUpdate;

        public void Reset()
        {
            totalKilledObjectsSinceLastUpdate = 0;
        }
        
        public bool CanAddNewShip(int currentFleetSize)
        {
            if (currentFleetSize < 10)
            {
                return true;
            }
            
            totalKilledObjectsSinceLastUpdate++;
            // At 12 ships the delta is 2, so every second kill returns true.
            var deltaFleetSize = currentFleetSize / 5;

            if (totalKilledObjectsSinceLastUpdate == deltaFleetSize)
            {
                totalKilledObjectsSinceLastUpdate = 0;
            }

            return totalKilledObjectsSinceLastUpdate == 0;
        }
    }
}
