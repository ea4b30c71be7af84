/*
 * Succeeds only when a victim is set, its size is positive, and the controlled fleet is more than
 * half the victim's size.
 */
using Game.Fleets.BehaviorDesigner;
using Game.Fleets.NPC.BehaviorDesigner;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class CanAttack : Conditional
    {
        [Tooltip("he reference to the fleet object to control its behavior.")]
        public SharedNPCFleet fleet;
        [Tooltip("The reference to the fleet game object a npc fleet should intend to kill.")]
        public SharedFleet victim;

        public override TaskStatus OnUpdate()
        {
            // Integer math: fleet 6 against victim 10 gives 600 / 10 = 60 > 50, which succeeds;
            // fleet 5 gives exactly 50, which fails. The size > 0 check comes first and keeps the
            // division from running on zero.
            return victim.Value != null && victim.Value.size > 0 && fleet.Value.size * 100 / victim.Value.size > 50 ? TaskStatus.Success : TaskStatus.Failure;
        }
        public override void OnReset()
        {
            base.OnReset();

            victim = null;
        }
    }
}
