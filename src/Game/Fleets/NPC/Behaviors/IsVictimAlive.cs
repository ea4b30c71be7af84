/*
 * Succeeds only when a victim is set and its game object is active in the hierarchy; a missing or
 * inactive victim fails. For every victim state this gives the opposite result of IsVictimDead.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Game.Fleets.BehaviorDesigner;
using Game.Fleets.NPC.BehaviorDesigner;

namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class IsVictimAlive : Conditional
    {
        [Tooltip("The reference to the fleet game object a npc fleet should intend to kill.")]
        public SharedFleet victim;

        public override TaskStatus OnUpdate()
        {
            return victim.Value != null && victim.Value.gameObject.activeInHierarchy ? TaskStatus.Success : TaskStatus.Failure;
        }

        public override void OnReset()
        {
            base.OnReset();

            victim = null;
        }
    }
}
