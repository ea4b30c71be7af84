/*
 * Tells the controlled fleet to start shooting and succeeds in the same update.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class StartShoot : BaseNPCShipAction
    {
        protected override TaskStatus DoOnUpdate()
        {
            fleet.Value.StartShoot();

            return TaskStatus.Success;
        }
    }
}
