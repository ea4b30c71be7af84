/*
 * Behavior tree action that deactivates every active NPC fleet whose circle touches no collider on
 * the camera viewport layer, treating that fleet as off screen. It only hides fleets; nothing here
 * activates them again.
 */
namespace Game.Simulation.Behaviors.Actions
{
    using global::BehaviorDesigner.Runtime.Tasks;
    using Core.BehaviorDesigner;
    using UnityEngine;
    using Game.Fleets.NPC;
    using Tooltip = global::BehaviorDesigner.Runtime.Tasks.TooltipAttribute;
    
    [TaskCategory("Simulation")]
    public class HideInvisibleBots : Action
    {
        [Tooltip("The camera viewport area layer to check if a fleet is visible on the screen.")]
        public SharedLayerMask cameraViewportLayer;
        
        private Simulator simulator;


        public override void OnAwake()
        {
            base.OnAwake();
            simulator = GetComponent<Simulator>();
        }

        public override TaskStatus OnUpdate()
        {
            int totalFleets = simulator.totalFleetsOnLevel;

            for (int i = 0; i < totalFleets; ++i)
            {
                NPCFleet fleet = simulator.GetFleetOnLevel(i);

                // Inactive fleets are skipped, so hidden fleets are not checked again.
                if (fleet.gameObject.activeInHierarchy)
                {
                    UpdateFleetVisibility(fleet);
                }
            }

            return TaskStatus.Success;
        }

        private void UpdateFleetVisibility(NPCFleet fleet)
        {
            // Any collider on that layer overlapping the fleet's position and radius counts as
            // visible.
            Collider2D collider = Physics2D.OverlapCircle(fleet.position, fleet.radius, cameraViewportLayer.Value);
            
            if (collider == null)
            {
                fleet.gameObject.SetActive(false);
            }
        }
    }
}
