/*
 * A fleet driven by a shared BehaviorTree. SetBehavior attaches a tree and writes this fleet into
 * its Fleet variable, and SetVictim writes its Victim variable. On destroy, both variables are
 * cleared and the tree is handed back to NPCFleetBehaviorSource. Listeners hear of two events
 * through delegates: OnHidden when the fleet is disabled during play, and OnNpcFleetDestroyed when
 * the fleet is removed from the level.
 */
using System.Collections;
using BehaviorDesigner.Runtime;
using Core;
using Game.Fleets.NPC.BehaviorDesigner;
using UnityEngine;

namespace Game.Fleets.NPC
{
    public class NPCFleet : Fleet
    {
        public delegate void OnHiddenDelegate(NPCFleet fleet);
        public OnHiddenDelegate OnHidden;

        private BehaviorTree behaviorTree;

        public delegate void OnNpcFleetDestroyedDelegate(NPCFleet fleet);

        public OnNpcFleetDestroyedDelegate OnNpcFleetDestroyed;

        private Color fleetColor;

        /// <summary>
        /// Set on level exit or application quit, so a disable during teardown does not fire
        /// OnHidden.
        /// </summary>
        private bool isDestroying;

        protected override void Awake()
        {
            base.Awake();

            ListenTo(GameEvent.LEVEL_EXIT, OnLevelExit);
        }
        private void OnLevelExit()
        {
            // Unsubscribes right away, so the handler runs at most once per Awake.
            Ignore(GameEvent.LEVEL_EXIT, OnLevelExit);

            isDestroying = true;
        }
        private void OnApplicationQuit()
        {
            isDestroying = true;
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            if (!isDestroying && OnHidden != null)
            {
                OnHidden(this);
            }
        }
        /// <summary>
        /// Instead of a base implementation, removal is left to whoever handles
        /// OnNpcFleetDestroyed.
        /// </summary>
        protected override void RemoveFromLevel()
        {
            if (OnNpcFleetDestroyed != null)
            {
                OnNpcFleetDestroyed(this);
            }
        }

        /// <summary>
        /// Returns the default all-zero Color until SetColor is called.
        /// </summary>
        public override Color color => fleetColor;

        public void SetColor(Color color)
        {
            this.fleetColor = color;
        }
        public void AddScores(int scores)
        {
            this.scores += scores;
        }
        public void UsePool(NPCShipsPool pool)
        {
            SetShipsPool(pool);
        }
        /// <summary>
        /// Returns the previously attached tree, or null, so that the caller can dispose of it. The
        /// old tree's Fleet and Victim values are cleared before the swap. Passing null detaches
        /// the current tree without attaching a new one.
        /// </summary>
        public BehaviorTree SetBehavior(BehaviorTree behavior)
        {
            var tree = behaviorTree;

            if (tree != null)
            {
                ClearBehaviorTree();
            }

            behaviorTree = behavior;

            if (behaviorTree != null)
            {
                // The tree must define a SharedNPCFleet variable named Fleet; the behavior tasks
                // read the controlled fleet from it.
                SharedNPCFleet fleetVariable = (SharedNPCFleet)behaviorTree.GetVariable("Fleet");
                fleetVariable.Value = this;
            }

            return tree;
        }

        private void ClearBehaviorTree()
        {
            // The tree must also define a variable named Victim, because the clear step writes
            // both variables.
            SharedNPCFleet fleetVariable = (SharedNPCFleet)behaviorTree.GetVariable("Fleet");
            fleetVariable.Value = null;

            Game.Fleets.BehaviorDesigner.SharedFleet victimVariable = (Game.Fleets.BehaviorDesigner.SharedFleet)behaviorTree.GetVariable("Victim");
            victimVariable.Value = null;
        }

        private void OnDestroy()
        {
            if (behaviorTree != null)
            {
                ClearBehaviorTree();

                // Only the tree still attached at destroy time goes back to the source; a tree
                // replaced through SetBehavior was already returned to the caller.
                NPCFleetBehaviorSource.main.ReturnBehavior(behaviorTree);
            }
        }
        protected override IEnumerator WaitForReloadEnd()
        {
            yield return new WaitForSeconds(Config.main.minFleetShootCooldown);
        }
        protected override IEnumerator WaitForDestroy()
        {
            float startTime = Time.time;

            // Waits while the fleet stays in the danger zone, for at most fleetDestroyCooldown
            // seconds. Leaving the zone ends the wait early.
            yield return new WaitWhile(() => IsFleetInDangerZone() && Time.time - startTime < Config.main.fleetDestroyCooldown);
        }
        public void SetVictim(Fleets.Fleet victim)
        {
            // Without an attached tree, the victim is silently dropped.
            if (behaviorTree != null)
            {
                Game.Fleets.BehaviorDesigner.SharedFleet victimVariable = (Game.Fleets.BehaviorDesigner.SharedFleet)behaviorTree.GetVariable("Victim");
                victimVariable.Value = victim;
            }
        }
    }
}
