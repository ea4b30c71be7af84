/*
 * Player profile singleton. The static constructor loads it from sgs.dat in
 * Application.persistentDataPath the first time the class is used and exposes it as main. It
 * groups the first-launch flag with the ad and rate-me settings, and Save writes the whole profile
 * back to the same file. Deserialization runs the default constructor first, so any entry missing
 * from the file keeps its Reset value.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

namespace FenneRa.Profiles
{
    [Serializable]
    class BririVex : ISerializable
    {
        #region File Storage

        private class BririVexStorage : Core.ObjectFileStorage<BririVex>
        {
            public BririVexStorage() : base(Path.Combine(Application.persistentDataPath, "sgs.dat"))
            {
            }
        }

        #endregion

        #region Internal profile settings
        public bool firstLaunch;

        #endregion

        // Static methods
        static BririVex()
        {
            var storage = new BririVexStorage();
            main = storage.GetProfile();
        }

        public static BririVex main { get; private set; }


        #region Constructors

        // If there's no serialized profile, all the settings are loaded from this constructor
        public BririVex()
        {
            Reset();
        }

        public BririVex(SerializationInfo info, StreamingContext context) : this()
        {
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var entry = enumerator.Current;

                switch (entry.Name)
                {
                    case "fennera.first_launch":
                        firstLaunch = info.GetBoolean("fennera.first_launch");
                        break;

                    case "fennera.ad_mob":
                        adMobSettings = (AdMobSettings)info.GetValue("fennera.ad_mob", typeof(AdMobSettings));
                        break;

                    case "fennera.rate_me":
                        rateMeSettings = (RateMeSettings)info.GetValue("fennera.rate_me", typeof(RateMeSettings));
                        break;

                    default:
                        break;
                }
            }
        }

        #endregion
   
        public AdMobSettings adMobSettings { get; private set; }
 
        public RateMeSettings rateMeSettings { get; private set; }

        /// <summary>
        /// Replaces the settings objects instead of clearing them, so references held elsewhere to
        /// the old ones no longer reach the profile.
        /// </summary>
        public void Reset()
        {
            firstLaunch = true;
            adMobSettings = new AdMobSettings();
            rateMeSettings = new RateMeSettings();
        }

        /// <summary>
        /// Builds a storage for the same path on every call and writes the whole profile. AdMob
        /// calls this after each counter change.
        /// </summary>
        public void Save()
        {
            var storage = new BririVexStorage();
            storage.SaveProfile(this);
        }

        #region ISerializable

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // firstLaunch is always written as false. After any Save the next load reports a later
            // launch, while the current session keeps its value.
            info.AddValue("fennera.first_launch", false);
            info.AddValue("fennera.ad_mob", adMobSettings);
            info.AddValue("fennera.rate_me", rateMeSettings);
        }

        #endregion
    }
}
