/*
 * Succeeds while the controlled fleet's position lies inside the bounds of the CameraViewport on
 * the scene object named UserViewport; otherwise it fails.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class EnterUserViewport : BaseNPCShipAction
    {
        private CameraViewport userViewport;

        public override void OnAwake()
        {
            base.OnAwake();

            // The viewport is looked up once, when the task awakes.
            userViewport = GameObject.Find("UserViewport").GetComponent<CameraViewport>();
        }
        protected override TaskStatus DoOnUpdate()
        {
            return userViewport.bounds.Contains(fleet.Value.position) ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
