/*
 * Holds names read from a text asset, one per line, and hands them out at random without repeats.
 * Once every name has been pulled, it returns an empty string.
 */
using System.Collections.Generic;
using Core;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Fleets.NPC
{
    public class NamesSource
    {
        private List<string> names = new List<string>();

        public NamesSource(TextAsset namesAsset)
        {
            names.AddRange(namesAsset.text.Split('\n'));
        }

        public string PullRandomName()
        {
            if (names.Count == 0)
            {
                return string.Empty;
            }

            int index = Random.Range(0, names.Count);

            string name = names[index];

            names.RemoveAt(index);

            return name;
        }
    }
}
