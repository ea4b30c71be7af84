/*
 * Behavior tree action that, at random intervals, performs one event picked by weighted chance
 * from a shared list, acting on the object's simulator. The weight total is summed once on awake.
 * Each update checks whether the current cooldown has passed, and a new cooldown is drawn after
 * every event.
 */
namespace Game.Ships.NPC.Behaviors.Actions
{
    using UnityEngine;

    using BehaviorDesigner.Runtime;
    using BehaviorDesigner.Runtime.Tasks;
    
    using Game.Simulation;
    using Game.Simulation.BehaviorDesigner;
    using Game.Simulation.Events;

    using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;
    
    [TaskCategory("Simulation")]
    public class PerformRandomEvent : Action
    {
        [Tooltip("The list of possible evetns to make simulation more realistic.")]
        public SharedRandomEventList events;

        [Tooltip("The minimum cooldown between two events.")]
        public SharedFloat minEventCooldown = 1f;
        [Tooltip("The maximum cooldown between two events.")]
        public SharedFloat maxEventCooldown = 2.5f;

        private Simulator simulator;
        /// <summary>
        /// Sum of all event probabilities, so the weights need not add up to 1. It is computed once
        /// in OnAwake, so later changes to the list are not reflected in the total.
        /// </summary>
        private float totalProbability;
        /// <summary>
        /// Starts at 0, so the first event fires once game time passes the first cooldown.
        /// </summary>
        private float lastEventTime;
        private float eventCooldown;

        public override void OnAwake()
        {
            base.OnAwake();

            simulator = GetComponent<Simulator>();

            totalProbability = 0f;
            foreach (var ev in events.Value)
            {
                totalProbability += ev.probability;
            }

            eventCooldown = GetRandomCooldown();
        }

        public override TaskStatus OnUpdate()
        {
            // Strict comparison: with a cooldown of 1.5 and the last event at 10, the next event
            // fires on the first update after 11.5.
            if ((Time.time - lastEventTime) > eventCooldown)
            {
                var ev = SelectEvent();
                ev.Perform(simulator);

                lastEventTime = Time.time;
                eventCooldown = GetRandomCooldown();
            }

            // Returns Success on every tick, whether or not an event ran.
            return TaskStatus.Success;
        }

        public float GetRandomCooldown()
        {
            // Float Range, so the cooldown can fall anywhere between the two values, both
            // included.
            return UnityEngine.Random.Range(minEventCooldown.Value, maxEventCooldown.Value);
        }

        /// <summary>
        /// Roulette pick: each event owns a slice of width equal to its probability. With
        /// probabilities 1 and 3, a roll up to 1 picks the first, otherwise the second, up to 4 included.
        /// </summary>
        public RandomEvent SelectEvent()
        {
            var rnd = UnityEngine.Random.Range(0f, totalProbability);
            float p = 0f;
            foreach (var ev in events.Value)
            {
                if (rnd <= ev.probability + p)
                {
                    return ev;
                }

                p += ev.probability;
            }

            // Reached only with an empty list; the caller then calls Perform on null.
            return null;
        }
    }
}
