using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;

using Core;
using Game.Fleets.NPC;

using Game.Simulation.Behaviors.Actions;

namespace Game.Simulation {

	/// <summary>
	/// Represents a game events / NPC fleet(s) simulator.
	/// </summary>
	[RequireComponent(typeof(BehaviorTree))]
	public class Simulator : BaseGameEntity {

		[Tooltip("Fleets prefabs to create a random npc fleets.")]
		public NPCFleet[] npcFleetPrefabs;

		[Tooltip("Used to specify names for npc fleets.")]
		public TextAsset namesAsset;

		/// <summary>
		/// True for a random time after the user fleet enters the level.
		/// </summary>
		public bool noviceState { get; private set; }

		private NPCFleetPool fleetPool;
		private List<NPCFleet> fleetsOnLevel;

		private void Start() {
			// Capacity matches the pool size, so the list does not grow as pooled fleets arrive.
			fleetsOnLevel = new List<NPCFleet>(Config.main.totalNPCEnemiesOnLevel);
			CreateNpcFleets();
		}

		private void Update() {
			// Drains every fleet the pool has ready each frame, subscribing and registering each
			// before it is listed.
			NPCFleet npcFleet = fleetPool.GetObject();
			while (npcFleet != null) {
				npcFleet.OnNpcFleetDestroyed += OnFleetDestroyed;
				fleetsOnLevel.Add(npcFleet);
				Environment.main.RegisterNewFleet(npcFleet);
				npcFleet = fleetPool.GetObject();
			}
		}

		private void CreateNpcFleets() {
			GameObject poolWrapper = new GameObject("NPCFleets");
			poolWrapper.transform.parent = transform;
			fleetPool = new NPCFleetPool(poolWrapper.transform, new NamesSource(namesAsset), Config.main.totalNPCEnemiesOnLevel);
			fleetPool.FillWithRandom(npcFleetPrefabs);
		}

		private void OnFleetDestroyed(NPCFleet fleet) {
			// Unsubscribes so a fleet that comes back is not subscribed twice.
			fleet.OnNpcFleetDestroyed -= OnFleetDestroyed;
			fleetsOnLevel.Remove(fleet);
		}

		/// <summary>
		/// Returns total flees on current level.
		/// </summary>
		public int totalFleetsOnLevel {
			get { return fleetsOnLevel.Count; }
		}

		/// <summary>
		/// Returns a fleet by specified index.
		/// </summary>
		/// <param name="index">Index of the fleet to get.</param>
		public NPCFleet GetFleetOnLevel(int index) {
			return fleetsOnLevel[index];
		}

		/// <summary>
		/// Returns a random non-visible npc fleet.
		/// </summary>
		/// <param name="useFromTop">False if random should get fleets whose award equals ScoresForDestroyedFleet only.</param>
		public NPCFleet GetRandomInvisibleFleet(bool useFromTop) {
			// An inactive fleet qualifies; with useFromTop false its award must also equal the
			// base score. Null when no fleet qualifies, or the list is empty.
			System.Predicate<NPCFleet> qualifies = f => !f.gameObject.activeInHierarchy && (useFromTop || f.award == Config.main.scoresForDestroyedFleet);
			if (!fleetsOnLevel.Exists(qualifies)) {
				return null;
			}
			int index = Random.Range(0, fleetsOnLevel.Count);
			// Loops until it finds a qualifying fleet.
			while (!qualifies(fleetsOnLevel[index])) {
				index = Random.Range(0, fleetsOnLevel.Count);
			}
			return fleetsOnLevel[index];
		}

		/// <summary>
		/// Is called when user fleet warps to the game level.
		/// </summary>
		public void OnUserFleetEnterLevel() {
			noviceState = true;
			StartCoroutine(LetUserGetPower());
		}

		private IEnumerator LetUserGetPower() {
			float noviceStateDuration = Random.Range(Config.main.minNoviceStateDuration, Config.main.maxNoviceStateDuration);
			yield return new WaitForSeconds(noviceStateDuration);
			noviceState = false;
		}

		/// <summary>
		/// Is called when user fleet has been killed or get away from the game level.
		/// </summary>
		public void OnUserFleetLeaveLevel() {
			// Stopping the coroutine leaves noviceState as it was.
			StopAllCoroutines();
		}

		/// <summary>
		/// Returns most scored npc fleet on the level.
		/// </summary>
		public NPCFleet GetLeaderFleet() {
			// Throws on an empty list; ties keep the earlier fleet.
			NPCFleet leaderFleet = fleetsOnLevel[0];
			for (int i = 1; i < fleetsOnLevel.Count; ++i) {
				if (leaderFleet.scores < fleetsOnLevel[i].scores) {
					leaderFleet = fleetsOnLevel[i];
				}
			}
			return leaderFleet;
		}

	}

}
