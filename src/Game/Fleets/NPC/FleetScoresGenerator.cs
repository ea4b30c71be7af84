/*
 * Hands out random scores whose range narrows with every call. The minimum steps down a fixed
 * ladder, and the maximum becomes the last score, clamped into bands. Because integer Random.Range
 * excludes its maximum, every score after the first is lower than the one before it. The state
 * lives in each instance, so separate generators count separately.
 */
using UnityEngine;

namespace Game.Fleets.NPC
{
    public class FleetScoresGenerator
    {
        private int maxNumberOfScores = 40000;
        private int minNumberOfScores = 15000;

        public int GetScores()
        {
            // The first call returns a value from 15000 to 39999.
            int score = Random.Range(minNumberOfScores, maxNumberOfScores);

            UpdateLimits(score);

            return score;
        }

        private void UpdateLimits(int lastShipScores)
        {
            // The minimum ladder by call is 15000, 10000, 5000, 4000, 2000, and then 0 from the
            // sixth call on.
            if (minNumberOfScores == 15000)
            {
                minNumberOfScores = 10000;
            }
            else if (minNumberOfScores == 10000)
            {
                minNumberOfScores = 5000;
            }
            else if (minNumberOfScores == 5000)
            {
                minNumberOfScores = 4000;
            }
            else if (minNumberOfScores == 4000)
            {
                minNumberOfScores = 2000;
            }
            else
            {
                minNumberOfScores = 0;
            }
        
            // The maximum is derived only from the score just issued.
            maxNumberOfScores = lastShipScores;

            // Scores of 20000 or more round down to a multiple of 5000, capped at 35000, so 27300
            // gives a maximum of 25000. Below 20000 the score itself is the maximum, raised to 2
            // if it is smaller.
            if (maxNumberOfScores >= 35000)
            {
                maxNumberOfScores = 35000;
            }
            else if (maxNumberOfScores >= 30000)
            {
                maxNumberOfScores = 30000;
            }
            else if (maxNumberOfScores >= 25000)
            {
               maxNumberOfScores = 25000;
            }
            else if (maxNumberOfScores >= 20000)
            {
                maxNumberOfScores = 20000;
            }
            else if (maxNumberOfScores < 2)
            {
                maxNumberOfScores = 2;
            }
        }
    }
}
