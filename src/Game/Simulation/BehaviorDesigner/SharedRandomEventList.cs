/*
 * Behavior tree shared variable holding an event array; the implicit conversion lets a plain array
 * be assigned directly.
 */
namespace Game.Simulation.BehaviorDesigner
{
    using global::BehaviorDesigner.Runtime;
    using Game.Simulation.Events;

    [System.Serializable]
    public class SharedRandomEventList : SharedVariable<RandomEvent[]>
    {
        public static implicit operator SharedRandomEventList(RandomEvent[] value)
        {
            return new SharedRandomEventList { Value = value };
        }
    }
}
