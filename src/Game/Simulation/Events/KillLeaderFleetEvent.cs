using UnityEngine;

using Game.Fleets.NPC;

namespace Game.Simulation.Events {
	
	/// <summary>
	/// Represents a game event which kill a leader fleet and distribute award points.
	/// </summary>
	public class KillLeaderFleetEvent : KillFleetEvent {

		/// <summary>
		/// The victim is the highest-scoring fleet on the level, visible or not.
		/// </summary>
		protected override NPCFleet GetVictim(Simulator simulator) {
			return simulator.GetLeaderFleet();
		}

		protected override int GetScoresForShips() {
			// Pays as if a full fleet of ships had been killed.
			return Config.main.scoresForKilledShip * Config.main.maxShipsInFleet;
		}

	}
	
}
