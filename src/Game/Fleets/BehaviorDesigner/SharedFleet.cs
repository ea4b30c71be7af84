/*
 * Lets Behavior Designer trees hold a Fleet as a shared variable; a Fleet converts to it
 * implicitly.
 */
namespace Game.Fleets.BehaviorDesigner
{
    [System.Serializable]
    public class SharedFleet : global::BehaviorDesigner.Runtime.SharedVariable<Fleet>
    {
        public static implicit operator SharedFleet(Fleet value) { return new SharedFleet { Value = value }; }
    }
}
