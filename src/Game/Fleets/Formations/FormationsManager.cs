/*
 * Global access point, through main, that maps a ship count to a random formation. Sets are
 * indexed by ship count, so sets[n] must hold formations for n ships.
 */
using UnityEngine;

namespace Game.Fleets.Formations
{
    public class FormationsManager : MonoBehaviour
    {
        [Tooltip("Sets for all possible fleet sizes.")]
        public FormationSet[] sets;
        public static FormationsManager main { get; private set; }
        
        private void Awake()
        {
            main = this;
        }
        
        public void Start()
        {
            for (var i = 0; i < sets.Length; i++)
            {
                // Each set is replaced by an instantiated copy parented under this object, and
                // lookups use those copies.
                sets[i] = Instantiate(sets[i], transform);
            }
        }

        public FormationScheme GetSchemeFor(int totalShips)
        {
            return sets[totalShips].GetRandomScheme();
        }
    }
}
