/*
 * Holds the player's saved settings and progress, loaded once into a static instance and written
 * back by Save to a file in the app's persistent data folder. Serialization stores each field
 * under a fixed key, together with a checksum of the main values. After loading, a mismatch
 * between the stored and the recomputed checksum resets the whole profile to defaults. Values
 * missing from the file keep the defaults the constructor set.
 */
namespace Game.Profiles
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Runtime.Serialization;
    using UnityEngine;

    using Core;
    using Core.Security;

    /// <summary>
    /// Profile of the user.
    /// </summary>
    [Serializable]
    public class Profile : ISerializable
    {
        private class ProfileStorage : ObjectFileStorage<Profile>
        {
            public ProfileStorage()
                : base(Path.Combine(Application.persistentDataPath, "profile.dat"))
            { 
            }
        }

        /// <summary>
        /// Set by the static constructor, so the profile is loaded the first time the Profile type
        /// is used.
        /// </summary>
        public static Profile main { get; private set; }

        public string nickname;

        public bool fixedControls;
        public bool useLeftStick;

        public EncryptedInt coins;
        public EncryptedInt lastScores;
        public EncryptedInt bestScores;

        public int selectedShipIndex;
        public int selectedColorIndex;

        /// <summary>
        /// Neither GetObjectData nor Reset touches this field, so it lives only in memory and
        /// starts at 0 each run.
        /// </summary>
        public int shipsBonus;

        public int avgScores;
        public float avgSessionDuration;

        /// <summary>
        /// The checksum read from the file, compared with a fresh one once deserialization
        /// finishes.
        /// </summary>
        private string loadedCheckSum;

        public bool userPassTutorial;
        public bool autoFire;

        private List<int> unlockedShips = new List<int>();

        static Profile()
        {
            ProfileStorage profileStorage = new ProfileStorage();
            main = profileStorage.GetProfile();
        }

        public Profile()
        {
            Reset();
        }

        /// <summary>
        /// Chains to the default constructor, so every field starts from its Reset value before
        /// stored values overwrite it.
        /// </summary>
        public Profile(SerializationInfo info, StreamingContext context) : this()
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();

            // Walks only the entries actually present, so missing keys leave defaults in place and
            // unknown keys are ignored.
            while (enumerator.MoveNext())
            {
                switch (enumerator.Current.Name)
                {
                    case "space.io.01":
                        {
                            nickname = info.GetString("space.io.01");
                            break;
                        }
                    case "space.io.02":
                        {
                            fixedControls = info.GetBoolean("space.io.02");
                            break;
                        }
                    case "space.io.03":
                        {
                            coins = (EncryptedInt)info.GetValue("space.io.03", typeof(EncryptedInt));
                            break;
                        }
                    case "space.io.04":
                        {
                            lastScores = (EncryptedInt)info.GetValue("space.io.04", typeof(EncryptedInt));
                            break;
                        }
                    case "space.io.05":
                        {
                            bestScores = (EncryptedInt)info.GetValue("space.io.05", typeof(EncryptedInt));
                            break;
                        }
                    case "space.io.06":
                        {
                            selectedShipIndex = info.GetInt32("space.io.06");
                            break;
                        }
                    case "space.io.07":
                        {
                            selectedColorIndex = info.GetInt32("space.io.07");
                            break;
                        }
                    case "space.io.08":
                        {
                            unlockedShips = (List<int>)info.GetValue("space.io.08", typeof(List<int>));
                            break;
                        }
                    case "space.io.09":
                        {
                            loadedCheckSum = info.GetString("space.io.09");
                            break;
                        }
                    case "space.io.10":
                        {
                            avgSessionDuration = info.GetSingle("space.io.10");
                            break;
                        }
                    case "space.io.11":
                        {
                            avgScores = info.GetInt32("space.io.11");
                            break;
                        }
                    case "space.io.12":
                        {
                            useLeftStick = info.GetBoolean("space.io.12");
                            break;
                        }
                    case "space.io.13":
                        {
                            userPassTutorial = info.GetBoolean("space.io.13");
                            break;
                        }
                    case "space.io.14":
                        {
                            autoFire = info.GetBoolean("space.io.14");
                            break;
                        }
                }
            }
        }

        public void Reset()
        {
            nickname = "nickname";

            fixedControls = true;
            useLeftStick = true;
            autoFire = false;

            coins = new EncryptedInt(0);
            lastScores = new EncryptedInt(0);
            bestScores = new EncryptedInt(0);

            selectedShipIndex = 0;
            selectedColorIndex = 0;

            avgScores = 0;
            avgSessionDuration = 0f;

            // Clears the existing list in place rather than replacing it.
            unlockedShips.Clear();

            userPassTutorial = false;
        }

        public void UnlockShip(int index)
        {
            // Adds without checking for duplicates; every entry, repeated or not, counts in the
            // checksum.
            unlockedShips.Add(index);
        }

        public bool IsShipUnlocked(int index)
        {
            return unlockedShips.Contains(index);
        }

        public void Save()
        {
            ProfileStorage profileStorage = new ProfileStorage();
            profileStorage.SaveProfile(this);
        }

        [OnDeserialized]
        private void OnDeserialization(StreamingContext context)
        {
            // Runs after all fields are filled, so the checksum is computed from the loaded
            // values. Any edit to the file, or any change to what GetCheckSum appends or to its
            // order, makes the two differ and resets the profile.
            if (loadedCheckSum != GetCheckSum())
            {
                Reset();
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("space.io.01", nickname);
            info.AddValue("space.io.02", fixedControls);
            info.AddValue("space.io.03", coins);
            info.AddValue("space.io.04", lastScores);
            info.AddValue("space.io.05", bestScores);
            info.AddValue("space.io.06", selectedShipIndex);
            info.AddValue("space.io.07", selectedColorIndex);
            info.AddValue("space.io.08", unlockedShips);
            // Computed from the current values at write time, not copied from loadedCheckSum.
            info.AddValue("space.io.09", GetCheckSum());
            info.AddValue("space.io.10", avgSessionDuration);
            info.AddValue("space.io.11", avgScores);
            info.AddValue("space.io.12", useLeftStick);
            info.AddValue("space.io.13", userPassTutorial);
            info.AddValue("space.io.14", autoFire);
        }

        private string GetCheckSum()
        {
            // Values are appended in a fixed order with short labels. userPassTutorial, autoFire
            // and shipsBonus are left out, so changing them does not affect the checksum.
            string securityString = "126584635:";
            securityString += "nkn:" + nickname.GetHashCode();
            securityString += "fxc:" + fixedControls;
            securityString += "uls:" + useLeftStick;
            securityString += "cns:" + coins.GetSecurityString();
            securityString += "lsc:" + lastScores.GetSecurityString();
            securityString += "bsc:" + bestScores.GetSecurityString();
            securityString += "sls:" + selectedShipIndex;
            securityString += "slc:" + selectedColorIndex;
            // Written in the invariant culture, so a locale change leaves the checksum as it was.
            securityString += "asd:" + avgSessionDuration.ToString(CultureInfo.InvariantCulture);
            securityString += "uns:" + unlockedShips.Count;

            foreach (var shipIndex in unlockedShips)
            {
                securityString += shipIndex.ToString();
            }

            securityString += "avs:" + avgScores;

            // The result of Md5Sum.Get on the assembled text is what gets stored and compared.
            return Md5Sum.Get(securityString);
        }
    }
}
