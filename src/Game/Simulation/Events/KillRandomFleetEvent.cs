using UnityEngine;

using Game.Fleets.NPC;

namespace Game.Simulation.Events {
	
	/// <summary>
	/// Represents a game event which kill randomly fleet(s) and distribute award points.
	/// </summary>
	public class KillRandomFleetEvent : KillFleetEvent {

		protected override NPCFleet GetVictim(Simulator simulator) {
			// Limited to fleets whose award equals the base destroyed-fleet score.
			return simulator.GetRandomInvisibleFleet(false);
		}

		protected override int GetScoresForShips() {
			// Random ship count from 1 to maxShipsInFleet - 1 because the upper bound is
			// exclusive.
			return Config.main.scoresForKilledShip * Random.Range(1, Config.main.maxShipsInFleet);
		}

	}

}
