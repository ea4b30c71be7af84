/*
 * Forwards Unity's visibility messages, which only reach scripts on the renderer's own object, as
 * delegates that ShipCorpse subscribes to.
 */
using UnityEngine;

namespace Game.Fleets
{
    public class ShipCorpseRenderer : MonoBehaviour
    {
        public OnCorpseBecameVisibleDelegate OnCorpseBecameVisible;
        public OnCorpseBecameInvisibleDelegate OnCorpseBecameInvisible;

        private void OnBecameVisible()
        {
            OnCorpseBecameVisible?.Invoke();
        }

        private void OnBecameInvisible()
        {
            OnCorpseBecameInvisible?.Invoke();
        }

        public delegate void OnCorpseBecameInvisibleDelegate();
        public delegate void OnCorpseBecameVisibleDelegate();
    }
}
