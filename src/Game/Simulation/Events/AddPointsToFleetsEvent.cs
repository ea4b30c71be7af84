/*
 * Spreads a random number of points evenly over randomly chosen invisible fleets on the level. Any
 * remainder left by integer division goes to the last fleet picked.
 */
using UnityEngine;

namespace Game.Simulation.Events {
	
	/// <summary>
	/// Represents a RandomEvent which distribute some amound of point among fleets.
	/// </summary>
	public class AddPointsToFleetsEvent : RandomEvent {
		
		[Tooltip("The minimum number of fleet which can receive points when an event is performed.")]
		public int minFleetsToAddPoints = 10;
		
		[Tooltip("The maximum number of fleets which can receive points when an event is performed.")]
		public int maxFleetsToAddPoints = 40;

		[Tooltip("The minimum number of points which can be distributed among the fleet.")]
		public int minPointsAmountToDistribute = 500;
		
		[Tooltip("The maximum number of points which can be distributed among the fleet.")]
		public int maxPointsAmountToDistribute = 1000;

		public override void Perform(Simulator simulator) {
			if (simulator.totalFleetsOnLevel > 0) {
				// The upper bounds are exclusive, so exactly maxFleetsToAddPoints fleets or
				// maxPointsAmountToDistribute points are never drawn.
				int totalFleets = Random.Range(minFleetsToAddPoints, maxFleetsToAddPoints);
				int pointsToDistribute = Random.Range(minPointsAmountToDistribute, maxPointsAmountToDistribute);
				// Example: 750 points over 40 fleets gives 18 each, which leaves a remainder of
				// 30.
				int pointsAmountPerFleet = pointsToDistribute / totalFleets;
				int restPointsAmount = pointsToDistribute - pointsAmountPerFleet * totalFleets;

				Game.Fleets.NPC.NPCFleet fleet = null;
				for(int i = 0; i < totalFleets; ++i) {
					// Each pick is independent, so the same fleet can receive several shares.
					fleet = simulator.GetRandomInvisibleFleet(true);
					// Stopping early here also skips the remainder.
					if (fleet == null) return;
					fleet.AddScores(pointsAmountPerFleet);
				}
				fleet.AddScores(restPointsAmount);
			}
		}

	}
	
}
