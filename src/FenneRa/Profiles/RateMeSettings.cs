/*
 * Stores the rate-me prompt state: whether to keep prompting, the time since the last prompt, and
 * the cooldown before the next one. The key-based constructor and GetObjectData map each field to
 * a short key. Only known keys are read, so absent ones keep their defaults.
 */
using System;
using System.Runtime.Serialization;

namespace FenneRa.Profiles
{
    [Serializable]
    class RateMeSettings
    {
        public bool showRateMePrompt;
        public float timePassedSinceLastPrompt;
        public float nextPromptCooldown;

        /// <summary>
        /// Prompting starts enabled, and both timers start at 0.
        /// </summary>
        public RateMeSettings()
        {
            showRateMePrompt = true;
        }

        #region ISerializable

        public RateMeSettings(SerializationInfo info, StreamingContext context)
        {
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var entry = enumerator.Current;

                switch (entry.Name)
                {
                    case "rmsrmp":
                        showRateMePrompt = info.GetBoolean("rmsrmp");
                        break;
                    case "rmtpsp":
                        timePassedSinceLastPrompt = info.GetSingle("rmtpsp");
                        break;
                    case "rmnpc":
                        nextPromptCooldown = info.GetSingle("rmnpc");
                        break;
                    default:
                        break;
                }
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("rmsrmp", showRateMePrompt);
            info.AddValue("rmtpsp", timePassedSinceLastPrompt);
            info.AddValue("rmnpc", nextPromptCooldown);
        }

        #endregion
    }
}
