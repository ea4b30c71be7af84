/*
 * Sets the controlled fleet moving perpendicular to the victim's current moving direction, on a
 * side chosen at random, and succeeds at once.
 */
using Game.Fleets.BehaviorDesigner;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Core.Math;
using Game.Fleets.NPC.BehaviorDesigner;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class SelectFleeDirection : BaseNPCShipAction
    {
        [Tooltip("The reference to the fleet game object a npc fleet should intend to evade.")]
        public SharedFleet victim;

        protected override TaskStatus DoOnUpdate()
        {
            // Integer Random.Range excludes its upper bound, so 0 and 1 are equally likely, which
            // makes the sign +1 or -1.
            float sign = Random.Range(0, 2) == 0 ? 1 : -1;

            fleet.Value.SetMovingDirection(VectorMath2D.Perpendicular(victim.Value.movingDirection, sign));

            return TaskStatus.Success;
        }

        public override void OnReset()
        {
            base.OnReset();

            victim = null;
        }
    }
}
