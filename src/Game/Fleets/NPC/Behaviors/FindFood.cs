/*
 * Picks a random food collider inside the NPCViewport box on the food layer and stores its game
 * object in the shared food variable.
 */
using Game.Fleets.NPC.BehaviorDesigner;
using Core.BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;
namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class FindFood : BaseNPCShipAction
    {
        [Tooltip("The reference to the food game object a npc fleet should intend to attack.")]
        public SharedGameObject food;

        [Tooltip("The collision layer food located at.")]
        public SharedLayerMask foodLayer;
        private CameraViewport npcViewport;

        public override void OnAwake()
        {
            base.OnAwake();

            npcViewport = GameObject.Find("NPCViewport").GetComponent<CameraViewport>();
        }

        protected override TaskStatus DoOnUpdate()
        {
            // The box is centered on the viewport, uses the viewport's full size and has no
            // rotation.
            Collider2D[] food = Physics2D.OverlapBoxAll(npcViewport.bounds.center, npcViewport.bounds.size, 0.0f, foodLayer.Value);

            // When nothing is found, the previous food value stays, and the task still reports
            // Success.
            if (food.Length > 0)
            {
                int index = Random.Range(0, food.Length);

                // The index comes from integer Random.Range, which excludes its upper bound, so it
                // is always a valid element.
                this.food.Value = food[index].gameObject;
            }
            return TaskStatus.Success;
        }

        public override void OnReset()
        {
            base.OnReset();

            // This resets the variable reference itself, not only its value.
            food = null;
        }
    }
}
