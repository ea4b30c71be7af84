/*
 * Chooses as victim the fleet inside the UserViewport box whose size is closest to the controlled
 * fleet's size, and writes it to the shared victim variable. The variable ends up null when no
 * fleet is found.
 */
using Game.Fleets.BehaviorDesigner;
using Core.BehaviorDesigner;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;
using Game.Fleets.NPC.BehaviorDesigner;
using Game.Fleets;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class FindVictim : BaseNPCShipAction
    {
        [Tooltip("The reference to the fleet game object a npc fleet should intend to attack.")]
        public SharedFleet victim;

        [Tooltip("The collision layer fleet located at.")]
        public SharedLayerMask fleetLayer;

        private CameraViewport userViewport;

        public override void OnAwake()
        {
            base.OnAwake();

            userViewport = GameObject.Find("UserViewport").GetComponent<CameraViewport>();
        }
        protected override TaskStatus DoOnUpdate()
        {
            // The fleet's own colliders are switched off around the overlap query so that the
            // fleet cannot pick itself. They are switched back on right after the query.
            fleet.Value.DisableColliders();
            Collider2D[] fleets = Physics2D.OverlapBoxAll(userViewport.bounds.center, userViewport.bounds.size, 0.0f, fleetLayer.Value);
            fleet.Value.EnableColliders();

            // Holds the smallest size difference seen so far. Because the test is strict, the
            // earlier fleet wins a tie. With own size 8 and candidates of size 5, 11 and 9, the
            // result is 9 (difference 1).
            int shipsDiffMinLimit = int.MaxValue;

            // Cleared before the search, so a stale victim never survives an empty result.
            victim.Value = null;
            for (int i = 0; i < fleets.Length; i++)
            {
                Fleet curr = fleets[i].GetComponent<Fleet>();
                int shipsSizeDiff = Mathf.Abs(fleet.Value.size - curr.size);

                if (shipsSizeDiff < shipsDiffMinLimit)
                {
                    shipsDiffMinLimit = shipsSizeDiff;
                    victim.Value = curr;
                }
            }
            

            return TaskStatus.Success;
        }

        public override void OnReset()
        {
            base.OnReset();

            victim = null;
        }
    }
}
