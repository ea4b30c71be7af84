/*
 * Keeps a pool of NPC fleets, each prepared with a parent, a random palette color, a pulled name,
 * random scores and a random size, and left inactive. A destroyed fleet has its size reset to the
 * initial ships number and goes back to the pool; its color, name and scores are not rolled again
 * there.
 */
using Core;
using UnityEngine;

namespace Game.Fleets.NPC
{
    public class NPCFleetPool : ObjectsPoolWithImmediateFill<NPCFleet>
    {
        private Transform fleetsParent;
        private NamesSource namesSource;

        private FleetSizeGenerator sizeGenerator = new FleetSizeGenerator();
        private FleetScoresGenerator scoresGenerator = new FleetScoresGenerator();

        public NPCFleetPool(Transform fleetsParent, NamesSource namesSource, int size) : base(size)
        {
            this.fleetsParent = fleetsParent;
            this.namesSource = namesSource;
        }

        protected override void Setup(NPCFleet fleet)
        {
            fleet.transform.parent = fleetsParent;
            fleet.SetColor(GetFleetColor());
            fleet.SetName(namesSource.PullRandomName());
            fleet.OnNpcFleetDestroyed += OnFleetDestroyed;
            fleet.gameObject.SetActive(false);

            fleet.AddScores(scoresGenerator.GetScores());

            int size = sizeGenerator.GetSize();
            fleet.SetSize(size);
        }

        private void OnFleetDestroyed(NPCFleet fleet)
        {
            fleet.SetSize(Config.main.initialShipsNumber);
            ReturnObject(fleet);
        }

        private static Color GetFleetColor()
        {
            // Integer Random.Range excludes the upper bound, so the index falls inside the
            // palette, which needs at least one color.
            int index = Random.Range(0, Config.main.shipsColors.Length);
            return Config.main.shipsColors[index];
        }
    }
}
