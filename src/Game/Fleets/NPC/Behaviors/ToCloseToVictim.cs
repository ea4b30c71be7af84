/*
 * Succeeds when the gap between the two fleets' edges is below minDistance, and fails otherwise.
 * The gap is the center distance minus both radii.
 */
using Game.Fleets.BehaviorDesigner;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class ToCloseToVictim : BaseNPCShipAction
    {
        [Tooltip("The reference to the fleet game object a npc fleet should attack.")]
        public SharedFleet victim;

        [Tooltip("If the distance between fleets less then this one the fleets are too close to each other.")]
        public float minDistance = 1.0f;

        protected override TaskStatus DoOnUpdate()
        {
            float distance = Vector3.Distance(victim.Value.transform.position, fleet.Value.position);
            // Centers 5 apart with radii 2 and 1.5 leave a gap of 1.5, which is not under the
            // default 1.0, so the task fails. Overlapping fleets give a negative gap.
            distance -= victim.Value.radius + fleet.Value.radius;

            return distance < minDistance ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
