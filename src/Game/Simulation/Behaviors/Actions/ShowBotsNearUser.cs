/*
 * Tops up the NPC fleets shown near the user by revealing invisible fleets held by the Simulator.
 * It runs as a behavior tree action. OnAwake caches the Simulator on the same object. OnUpdate
 * acts, and succeeds, only once the level holds at least the configured maximum of visible fleets;
 * otherwise it fails. DoUpdate counts the active fleets and draws a target count from the user's
 * score level, session length and fleet size. For each missing bot it picks an invisible fleet,
 * sizes it relative to the user fleet, and sends NPC_FLEET_SPAWN.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using Game.Profiles;
using Game.Fleets.NPC;

namespace Game.Simulation.Behaviors.Actions {
	
	[TaskCategory("Simulation")]
	public class ShowBotsNearUser : Action {

		private Simulator simulator;

		public ShowBotsNearUser() { }

		public override void OnAwake() {
			base.OnAwake();

			this.simulator = GetComponent<Simulator>();
		}

		public override TaskStatus OnUpdate() {
			if (simulator.totalFleetsOnLevel >= Config.main.maxVisibleNPCFleets) {
				DoUpdate();
				return TaskStatus.Success;
			}
			return TaskStatus.Failure;
		}

		private void DoUpdate() {
			int totalVisibleBots = GetTotalVisibleFleets();
			// When the drawn target is at or below the visible count, this is zero or negative and
			// the loop below does not run.
			int totalBotsToShow = GetTotalBotsToShow() - totalVisibleBots;
			UserLevel userLevel = Statistics.main.GetUserLevelBySessionDuration();
			for (int i = 0; i < totalBotsToShow; ++i) {
				// A user who is Hardcore by session length may meet any inactive fleet; otherwise
				// only fleets whose award still equals the base score qualify. A null result means
				// none qualify and ends the loop.
				NPCFleet npcFleet = simulator.GetRandomInvisibleFleet(userLevel == UserLevel.Hardcore);
				if (npcFleet == null) break;
				// The bot number is the fleet's rank among visible fleets: with 3 visible, the
				// first new fleet is bot 4, so later bots get smaller sizes.
				npcFleet.SetSize(GetFleetSize(totalVisibleBots + i + 1));
				simulator.Notify<NPCFleet>(GameEvent.NPC_FLEET_SPAWN, npcFleet);
			}
		}

		private int GetTotalBotsToShow () {
			UserLevel userLevel = Statistics.main.GetUserLevelByScores();
			UserLevel userLevelBySessionDuration = Statistics.main.GetUserLevelBySessionDuration();

			int maxBotsNumber = Config.main.maxVisibleNPCFleets;
			// Novice by both measures gives min + 1. Novice by score but Hardcore by session gives
			// half the maximum. Every other case keeps the maximum.
			if (userLevel == UserLevel.Novice) {
				if (userLevelBySessionDuration == UserLevel.Novice) {
					maxBotsNumber = Config.main.minVisibleNPCFleets + 1;
				} else if (userLevelBySessionDuration == UserLevel.Hardcore) {
					maxBotsNumber = Config.main.maxVisibleNPCFleets / 2;
				}
			}

			// A user fleet above 20 ships overrides the level-based cap.
			if (Environment.main.userFleet != null && Environment.main.userFleet.size > 20) {
				maxBotsNumber = Config.main.minVisibleNPCFleets + 1;
			}

			// Unity's integer Random.Range excludes its upper bound, so the + 1 makes
			// maxBotsNumber reachable.
			return Random.Range(Config.main.minVisibleNPCFleets, maxBotsNumber + 1);
		}

		private int GetTotalVisibleFleets() {
			int totalVisibleFleets = 0;
			int totalFleets = simulator.totalFleetsOnLevel;
			for (int i = 0; i < totalFleets; ++i) {
				NPCFleet fleet = simulator.GetFleetOnLevel(i);
				if (fleet.gameObject.activeSelf) {
					totalVisibleFleets++;
				} 
			}
			return totalVisibleFleets;
		}

		private int GetFleetSize(int botNumber) {
			int minSize = GetMinFleetSize(botNumber);
			int maxSize = GetMaxFleetSize(botNumber);
			// The upper bound is exclusive. For user size 20 and bot 2 this gives 7 to 12 ships,
			// and with no user fleet it gives 1 to maxShipsInFleet - 1.
			return Random.Range(minSize, maxSize);
		}

		private int GetMinFleetSize(int botNumber) {
			if (Environment.main.userFleet == null) return 1;
			int userFleetSize = Environment.main.userFleet.size;
			// Example: user size 20, bot 2 gives 20 / 2 - 3 = 7; never below 1. Beyond the first bot
			// a user fleet above 20 ships gets rivals from 1, as GetMaxFleetSize caps them at 4.
			int size = userFleetSize / botNumber - 3;
			if (size < 1 || userFleetSize > 20 && botNumber > 1) size = 1;
			return size;
		}

		private int GetMaxFleetSize(int botNumber) {
			if (Environment.main.userFleet == null) return Config.main.maxShipsInFleet;
			int userFleetSize = Environment.main.userFleet.size;
			// Example: user size 10, bot 1 gives 13. User size 2, bot 2 gives 4, because of the
			// floor below.
			int size = userFleetSize / botNumber + 3;
			if (userFleetSize > 20 && botNumber > 1) {
				size = 5;
			} else if (size < 4) {
				size = 4;
			}
			return size;
		}

	}

}
