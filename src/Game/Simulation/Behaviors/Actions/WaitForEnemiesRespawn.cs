/*
 * Waits until the configured update interval has elapsed or no NPC fleet is active, then succeeds.
 * OnStart records the start time each time the task begins, and OnUpdate keeps it Running while
 * both conditions hold.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using Game.Profiles;
using Game.Fleets.NPC;

namespace Game.Simulation.Behaviors.Actions {
	
	[TaskCategory("Simulation")]
	public class WaitForEnemiesRespawn : Action {
		
		private Simulator simulator;
		private float startTime;

		public WaitForEnemiesRespawn() { }

		public override void OnAwake() {
			base.OnAwake();
			
			this.simulator = GetComponent<Simulator>();
		}

		public override void OnStart() {
			base.OnStart();

			this.startTime = Time.time;
		}
		
		/// <summary>
		/// Example: with a rate of 5 started at time 10, it is still Running at 12 if a fleet is
		/// visible. It succeeds at 15, or at 11 if every fleet is hidden.
		/// </summary>
		public override TaskStatus OnUpdate() {
			return Time.time - this.startTime < Config.main.totalVisibleNpcUpdateRate && HasVisibleFleets() ? 
				TaskStatus.Running : 
				TaskStatus.Success;
		}

		private bool HasVisibleFleets() {
			int totalFleets = simulator.totalFleetsOnLevel;
			for (int i = 0; i < totalFleets; ++i) {
				NPCFleet fleet = simulator.GetFleetOnLevel(i);
				if (fleet.gameObject.activeInHierarchy) return true;
			}
			return false;
		}

	}

}
