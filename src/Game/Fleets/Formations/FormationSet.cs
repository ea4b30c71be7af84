/*
 * Holds every formation parsed from its text assets for one ship count and returns one at random
 * per request; parsing happens in Awake.
 */
using UnityEngine;

namespace Game.Fleets.Formations
{
    public class FormationSet : MonoBehaviour
    {
        [Tooltip("Formations scheme settings for the same ships quantity.")]
        public TextAsset[] formationAssets;
        
        private FormationScheme[] schemes;
        
        private void Awake()
        {
            schemes = new FormationScheme[formationAssets.Length];

            for (var i = 0; i < schemes.Length; i++)
            {
                schemes[i] = new FormationScheme(formationAssets[i].text);
            }
        }
        

        public FormationScheme GetRandomScheme()
        {
            // Integer Random.Range excludes the upper bound, so every valid index can come out.
            var index = Random.Range(0, schemes.Length);
            return schemes[index];
        }
    }
}
