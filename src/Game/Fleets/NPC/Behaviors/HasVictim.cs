/*
 * Succeeds when a victim is stored in the shared variable; as a BaseNPCShipAction it fails without
 * checking when no fleet is assigned.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Game.Fleets.BehaviorDesigner;
using Game.Fleets.NPC.BehaviorDesigner;
namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class HasVictim : BaseNPCShipAction
    {
        [Tooltip("The reference to the fleet game object a npc fleet should intend to attack.")]
        public SharedFleet victim;

        protected override TaskStatus DoOnUpdate()
        {
            // Checks only for null, not whether the victim's object is still active.
            return victim.Value != null ? TaskStatus.Success : TaskStatus.Failure;
        }

        public override void OnReset()
        {
            base.OnReset();

            victim = null;
        }
    }
}
