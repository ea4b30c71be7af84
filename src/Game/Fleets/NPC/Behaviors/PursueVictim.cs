/*
 * Steers the controlled fleet straight at the victim on each update. It succeeds once the fleet is
 * close enough, and fails when maxPursueDuration seconds have passed since the task started.
 */
using Game.Fleets.NPC.BehaviorDesigner;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Game.Fleets.BehaviorDesigner;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class PursueVictim : BaseNPCShipAction
    {
        [Tooltip("The reference to the fleet game object a npc fleet should intend to attack.")]
        public SharedFleet victim;

        [Tooltip("Used to limit the pursue duration if the user intends to avoid a fight.")]
        public SharedFloat maxPursueDuration;

        private CameraViewport userViewport;

        private float pursueStartTime;

        public override void OnAwake()
        {
            base.OnAwake();

            userViewport = GameObject.Find("UserViewport").GetComponent<CameraViewport>();
        }
        protected override void DoOnStart()
        {
            base.DoOnStart();

            // The start time is set on each task start, so every new run gets a fresh time budget.
            pursueStartTime = Time.time;
        }
        protected override TaskStatus DoOnUpdate()
        {
            if (Time.time - pursueStartTime > maxPursueDuration.Value)
            {
                return TaskStatus.Failure;
            }

            Vector3 direction = victim.Value.transform.position - fleet.Value.position;

            fleet.Value.SetMovingDirection(direction.normalized);

            // extents.x is half the viewport width, so the threshold is a quarter of the width:
            // with a view 20 units wide, the task succeeds when the distance drops under 5 units.
            return direction.magnitude < userViewport.bounds.extents.x * 0.5f ? TaskStatus.Success : TaskStatus.Running;
        }

        public override void OnReset()
        {
            base.OnReset();

            victim = null;
        }
    }
}
