/*
 * Wanders like Wander but ends with Success after a random duration. The duration is chosen once
 * per run, between minWanderDuration and maxWanderDuration seconds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class TimeLimitWander : Wander
    {
        private float wanderStartTime;

        /// Duration in seconds of wandering.
        private float wanderDuration;

        [Tooltip("Minimum wander duration in seconds.")]
        public SharedFloat minWanderDuration = 1.0f;

        [Tooltip("Maximum wander duration in seconds.")]
        public SharedFloat maxWanderDuration = 3.0f;

        protected override void DoOnStart()
        {
            base.DoOnStart();
            wanderStartTime = Time.time;
            // Float Random.Range includes both ends, so the defaults give 1 to 3 seconds.
            wanderDuration = Random.Range(minWanderDuration.Value, maxWanderDuration.Value);
        }
        protected override TaskStatus DoOnUpdate()
        {
            // The base update still runs and still re-rolls headings; its Running result is
            // discarded in favour of the time check below.
            base.DoOnUpdate();

            if (Time.time - wanderStartTime > wanderDuration)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }

        public override void OnReset()
        {
            base.OnReset();

            minWanderDuration = 1.0f;
            maxWanderDuration = 3.0f;
        }
    }
}
