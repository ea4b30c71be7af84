/*
 * Holds the persisted ad state: whether ads are enabled, plus the cross-level interstitial counter
 * and rate, stored inside the BririVex profile. Each field is written under a short key. The
 * reading constructor walks the stored entries and fills only the keys it knows, so missing keys
 * keep their defaults and unknown keys are ignored.
 */
using System;
using System.Runtime.Serialization;

namespace FenneRa.Profiles
{
    [Serializable]
    class AdMobSettings : ISerializable
    {
        public bool showAds;

        public int totalLevelsPassedAfterLastInterstitial;
        public int currentInterstitialRate;

        /// <summary>
        /// New settings start with ads enabled and both counters at 0, until AdMob picks a rate on
        /// first launch.
        /// </summary>
        public AdMobSettings()
        {
            showAds = true;
        }

        #region ISerializable

        public AdMobSettings(SerializationInfo info, StreamingContext context)
        {
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var entry = enumerator.Current;

                switch (entry.Name)
                {
                    case "sad":
                        showAds = info.GetBoolean("sad");
                        break;
                    case "tlpali":
                        totalLevelsPassedAfterLastInterstitial = info.GetInt32("tlpali");
                        break;
                    case "cir":
                        currentInterstitialRate = info.GetInt32("cir");
                        break;
                    default:
                        break;
                }
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("sad", showAds);
            info.AddValue("tlpali", totalLevelsPassedAfterLastInterstitial);
            info.AddValue("cir", currentInterstitialRate);
        }

        #endregion

    }
}
