/*
 * Lends NPC fleets behavior trees from three fixed queues, one per difficulty tier, each filled at
 * Start with maxVisibleNPCFleets disabled copies parented to this object. GetBehavior picks a tier
 * from the player's score and session levels, dequeues a tree and enables it. ReturnBehavior
 * disables a tree and queues it again by its tag. No trees are made after Start, so each tier can
 * lend at most that many trees at a time.
 */
using BehaviorDesigner.Runtime;
using Core;
using Game.Simulation;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Fleets.NPC
{
    public class NPCFleetBehaviorSource : Singleton<NPCFleetBehaviorSource>
    {
        [Tooltip("Behavior tree which is used at the session start to add simple enemies.")]
        public BehaviorTree noviceTreePrefab;

        [Tooltip("Behavior tree which is used at the middle of the session to add more clever enemies.")]
        public BehaviorTree normalTreePrefab;

        [Tooltip("Behavior tree which is used for long sessions to add very clever enemies.")]
        public BehaviorTree advancedTreePrefab;

        private Queue<BehaviorTree> noviceTrees;
        private Queue<BehaviorTree> normalTrees;
        private Queue<BehaviorTree> advancedTrees;

        private void Start()
        {
            // Instantiate keeps the prefab's tag, which ReturnBehavior later uses to find the
            // queue each copy came from.
            noviceTrees = new Queue<BehaviorTree>(Config.main.maxVisibleNPCFleets);
            for (int i = 0; i < Config.main.maxVisibleNPCFleets; i++)
            {
                var tree = Instantiate(noviceTreePrefab, transform);
                tree.enabled = false;
                noviceTrees.Enqueue(tree);
            }

            normalTrees = new Queue<BehaviorTree>(Config.main.maxVisibleNPCFleets);
            for (int i = 0; i < Config.main.maxVisibleNPCFleets; i++)
            {
                var tree = Instantiate(normalTreePrefab, transform);
                tree.enabled = false;
                normalTrees.Enqueue(tree);
            }

            advancedTrees = new Queue<BehaviorTree>(Config.main.maxVisibleNPCFleets);
            for (int i = 0; i < Config.main.maxVisibleNPCFleets; i++)
            {
                var tree = Instantiate(advancedTreePrefab, transform);
                tree.enabled = false;
                advancedTrees.Enqueue(tree);
            }
        }

        public BehaviorTree GetBehavior(int userFleetSize)
        {
            var behaviorSet = SelectBehaviorSet();

            BehaviorTree behavior = null;
            // An empty tier gives null rather than a new tree, and callers must handle that.
            if (behaviorSet != null && behaviorSet.Count > 0)
                behavior = behaviorSet.Dequeue();

            if (behavior != null && !behavior.enabled)
                behavior.enabled = true;

            return behavior;
        }

        /// <summary>
        /// The score level decides first. Noob scores always get novice trees, Midcore scores get
        /// normal trees unless the session level is Noob, and advanced trees need both levels
        /// Hardcore. Everything else falls to normal, such as Midcore scores with a Noob session or
        /// Hardcore scores with a Midcore session.
        /// </summary>
        private Queue<BehaviorTree> SelectBehaviorSet()
        {
            UserLevel sessionLevel = Statistics.main.GetUserLevelBySessionDuration();
            UserLevel scoresLevel = Statistics.main.GetUserLevelByScores();

            if (scoresLevel == UserLevel.Noob)
                return noviceTrees;

            if (scoresLevel == UserLevel.Midcore && sessionLevel != UserLevel.Noob)
                return normalTrees;

            if (scoresLevel == UserLevel.Hardcore && sessionLevel == UserLevel.Hardcore)
                return advancedTrees;

            return normalTrees;
        }

        public void ReturnBehavior(BehaviorTree behavior)
        {
            // Any tag other than the two checked sends the tree to the advanced queue, and each
            // Contains check keeps a tree already waiting from being queued twice.
            if (behavior.CompareTag("NoviceBehavior"))
            {
                if (!noviceTrees.Contains(behavior))
                {
                    behavior.enabled = false;
                    noviceTrees.Enqueue(behavior);
                }
            }
            else if (behavior.CompareTag("NormalBehavior"))
            {
                if (!normalTrees.Contains(behavior))
                {
                    behavior.enabled = false;
                    normalTrees.Enqueue(behavior);
                }
            }
            else
            {
                if (!advancedTrees.Contains(behavior))
                {
                    behavior.enabled = false;
                    advancedTrees.Enqueue(behavior);
                }
            }
        }
    }
}
