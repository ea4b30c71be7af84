/*
 * Tells the controlled fleet to split and succeeds in the same update.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class Split : BaseNPCShipAction
    {
        protected override TaskStatus DoOnUpdate()
        {
            fleet.Value.Split();

            return TaskStatus.Success;
        }
    }
}
