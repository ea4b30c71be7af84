/*
 * Clears the shared victim's value and succeeds; unlike the BaseNPCShipAction tasks, it needs no
 * controlled fleet.
 */
using Game.Fleets.BehaviorDesigner;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class RemoveVictim : Action
    {
        [Tooltip("")]
        public SharedFleet victim;

        public override TaskStatus OnUpdate()
        {
            victim.Value = null;

            return TaskStatus.Success;
        }
    }
}
