using Game.Fleets.NPC.BehaviorDesigner;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Game.Fleets.BehaviorDesigner;
using Core.BehaviorDesigner;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Game.Fleets.NPC.Behaviors
{
    // Обертка для Action, которая отбрасывает сервисные задачи, выполняющие итерационную работу,
    // на которую не влияет наличае/отсутвтие корабля в переменной. Пример: поиск врага не отличается
    // в условии наличия корабля, если корабль уже есть - его нужно переписать находженим более опасного врага.
    public abstract class BaseNPCShipAction : Action
    {
        [Tooltip("The reference to the fleet object to control its behavior.")]
        public SharedNPCFleet fleet;

        /// <summary>
        /// Sealed so every subclass skips its start work when no fleet is bound to the tree.
        /// </summary>
        public sealed override void OnStart()
        {
            if (fleet.Value != null)
            {
                DoOnStart();
            }
        }
        protected virtual void DoOnStart()
        {

        }
        /// <summary>
        /// Sealed so a tree without a fleet always fails here instead of reaching subclass code
        /// that reads fleet.Value.
        /// </summary>
        public sealed override TaskStatus OnUpdate()
        {
            if (fleet.Value == null)
            {
                return TaskStatus.Failure;
            }

            return DoOnUpdate();
        }
        protected abstract TaskStatus DoOnUpdate();
    }
}
