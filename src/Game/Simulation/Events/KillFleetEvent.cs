using System.Linq;
using UnityEngine;

namespace Game.Simulation.Events {
	
	/// <summary>
	/// Represents a game event which kill some fleet from the simulator fleets.
	/// </summary>
	public abstract class KillFleetEvent : RandomEvent {

		public override void Perform(Simulator simulator) {
			if (simulator.totalFleetsOnLevel > 0) {
				Game.Fleets.NPC.NPCFleet fleetToKill = GetVictim(simulator);
				// Only fleets that are not active in the hierarchy are removed by this event, and
				// only when another such fleet is there to receive the award.
				if (fleetToKill != null && !fleetToKill.gameObject.activeInHierarchy &&
				    Enumerable.Range(0, simulator.totalFleetsOnLevel).Select(simulator.GetFleetOnLevel).Any(f => f != fleetToKill && !f.gameObject.activeInHierarchy)) {
					Game.Fleets.NPC.NPCFleet randomFleet = simulator.GetRandomInvisibleFleet(true);
					// Redraws until the fleet receiving the award differs from the victim.
					while (randomFleet == fleetToKill) {
						randomFleet = simulator.GetRandomInvisibleFleet(true);
					}
					// The award is paid before the victim is killed.
					randomFleet.AddScores(Config.main.scoresForDestroyedFleet + GetScoresForShips());
					fleetToKill.Kill();
				}
			}
		}

		protected abstract Game.Fleets.NPC.NPCFleet GetVictim (Simulator simulator);
		protected abstract int GetScoresForShips ();

	}

}
