/*
 * Succeeds when the shared fleet variable holds a fleet; NPCFleet.SetBehavior fills that variable
 * and its tree clearing empties it.
 */
using Game.Fleets.NPC.BehaviorDesigner;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class HasOwner : Conditional
    {
        [Tooltip("")]
        public SharedNPCFleet fleet;

        public override TaskStatus OnUpdate()
        {
            return fleet.Value != null ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
