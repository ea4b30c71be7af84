/*
 * Behavior tree action that pairs the active NPC fleets as targets for each other, with the
 * player's fleet standing in for a missing partner. Each update collects the active fleets and
 * makes consecutive pairs mutual victims. It then resolves the one or two fleets left over by the
 * rules below.
 */
namespace Game.Simulation.Behaviors.Actions
{
    using System.Collections.Generic;
    using UnityEngine;

    using global::BehaviorDesigner.Runtime.Tasks;

    using Game.Fleets.NPC;

    [TaskCategory("Simulation")]
    public class SetVictims : Action
    {
        private List<NPCFleet> visibleFleets;
        
        private Simulator simulator;

        public override void OnAwake()
        {
            base.OnAwake();

            simulator = GetComponent<Simulator>();
            visibleFleets = new List<NPCFleet>(Config.main.maxVisibleNPCFleets);
        }

        public override void OnStart()
        {
            base.OnStart();
            // Emptied at each task start; FillVisibleFleets only appends.
            visibleFleets.Clear();
        }

        public override TaskStatus OnUpdate()
        {
            FillVisibleFleets();

            if (visibleFleets.Count > 0)
            {
                int totalVisibleFleets = visibleFleets.Count;
                int lastIndex = totalVisibleFleets - 1;
                int beforeLastIndex = totalVisibleFleets - 2;

                bool amIOdd = (visibleFleets.Count % 2 == 1);

                // Five fleets: pairs 0–1 and 2–3 target each other, and fleet 4 targets the
                // player.
                if (amIOdd)
                {
                    MakeEnemies(totalVisibleFleets - 1);
                    visibleFleets[lastIndex].SetVictim(Environment.main.userFleet);
                }
                else
                {
                    MakeEnemies(visibleFleets.Count - 2);
                    // Four fleets: pair 0–1 target each other. With even odds, fleets 2 and 3 then
                    // target each other; otherwise 3 targets 2 and 2 targets the player. With two
                    // fleets only this choice applies.
                    bool dontWantToKill = UnityEngine.Random.Range(0, 2) == 0;

                    if (dontWantToKill)
                    {
                        visibleFleets[lastIndex].SetVictim(visibleFleets[beforeLastIndex]);
                        visibleFleets[beforeLastIndex].SetVictim(visibleFleets[lastIndex]);
                    }
                    else
                    {
                        visibleFleets[lastIndex].SetVictim(visibleFleets[beforeLastIndex]);
                        visibleFleets[beforeLastIndex].SetVictim(Environment.main.userFleet);
                    }
                }
            }

            return TaskStatus.Success;
        }

        private void FillVisibleFleets()
        {
            for (int i = 0; i < simulator.totalFleetsOnLevel; ++i)
            {
                NPCFleet fleet = simulator.GetFleetOnLevel(i);

                // activeSelf ignores whether parent objects are active, unlike the
                // activeInHierarchy check in HideInvisibleBots.
                if (fleet.gameObject.activeSelf)
                {
                    visibleFleets.Add(fleet);
                }
            }
        }

        private void MakeEnemies(int totalFleets)
        {
            // Reads index i + 1, so the count passed must be even. The callers pass one less than
            // an odd total, or two less than an even one.
            for (int i = 0; i < totalFleets; i += 2)
            {
                visibleFleets[i].SetVictim(visibleFleets[i + 1]);
                visibleFleets[i + 1].SetVictim(visibleFleets[i]);
            }
        }
    }
}
