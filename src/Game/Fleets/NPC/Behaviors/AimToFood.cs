/*
 * Gives the Aim base task its direction: the vector from the controlled fleet's position to the
 * food object held in the shared food variable.
 */
using Game.Fleets.NPC.BehaviorDesigner;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;
using Game.Fleets.BehaviorDesigner;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;
namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class AimToFood : Aim
    {
        [Tooltip("The reference to the food game object a npc fleet should destroy.")]
        public SharedGameObject food;

        protected override Vector3 GetAimDirection()
        {
            // The vector is not normalized, so its length equals the distance to the food.
            return food.Value.transform.position - fleet.Value.position;
        }
    }
}
