/*
 * Calls StopShoot on the controlled fleet and succeeds at once; it is the counterpart of the
 * StartShoot task.
 */
using Game.Fleets.NPC.BehaviorDesigner;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class StopShoot : BaseNPCShipAction
    {
        protected override TaskStatus DoOnUpdate()
        {
            fleet.Value.StopShoot();

            return TaskStatus.Success;
        }
    }
}
