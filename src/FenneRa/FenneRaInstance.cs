/*
 * Keeps a single SDK object alive across scene loads and exposes its five sibling components
 * through the static main field. Awake looks each component up once, and RequireComponent ensures
 * that every one of them exists on the same game object.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using FenneRa.Ads;
using FenneRa.Iap;
using FenneRa.Rating;
using FenneRa.Progress;
using FenneRa.UI;

namespace FenneRa
{
    /// <summary>
    /// The component which provides access to all features of the SDK.
    /// </summary>
    [RequireComponent(typeof(AdMob))]
    [RequireComponent(typeof(NativeUI))]
    [RequireComponent(typeof(RateMe))]
    [RequireComponent(typeof(Purchaser))]
    [RequireComponent(typeof(ProgressManager))]
    public class FenneRaInstance : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to run Awake. It is null before that, so any access through it
        /// before then fails.
        /// </summary>
        public static FenneRaInstance main;
        
        public AdMob adMob {get; private set;}
        public NativeUI ui {get; private set;}
        public RateMe rateMe {get; private set;}
        public Purchaser purchaser {get; private set;}
        public ProgressManager progress {get; private set;}
        
        /// <summary>
        /// Called when the MonoBehaviour has been instantiated.
        /// </summary>
        private void Awake() {
            // A later copy destroys its whole game object, sibling components included, and
            // returns before touching main, so main keeps pointing at the first instance.
            if(main != null) {
                Destroy(gameObject);
                return;
            }
            
            DontDestroyOnLoad(gameObject);
            main = this;

            adMob = GetComponent<AdMob>();
            ui = GetComponent<NativeUI>();
            rateMe = GetComponent<RateMe>();
            purchaser = GetComponent<Purchaser>();
            progress = GetComponent<ProgressManager>();
        }
    }
}
