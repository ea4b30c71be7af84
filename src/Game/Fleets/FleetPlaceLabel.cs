/*
 * Shows a fleet's leaderboard place as a numbered badge to the left of its name. The badge stays
 * hidden until a place is set, and for places beyond the configured leaderboard size.
 */
using UnityEngine;

namespace Game.Fleets
{
    public class FleetPlaceLabel : MonoBehaviour
    {
        private SpriteRenderer labelRenderer;
        private TextMesh placeText;

        [Tooltip("Space between a fleet name and an edge of the place sprite.")]
        public float padding = 0.5f;

        private void Awake()
        {
            labelRenderer = GetComponent<SpriteRenderer>();
            placeText = GetComponentInChildren<TextMesh>();

            var meshRenderer = GetComponentInChildren<MeshRenderer>();
            // The number's mesh draws one order above the badge sprite on the same layer, so it
            // shows on top.
            meshRenderer.sortingOrder = labelRenderer.sortingOrder + 1;
            meshRenderer.sortingLayerName = labelRenderer.sortingLayerName;
            gameObject.SetActive(false);
        }

        public float offset
        {
            set
            {
                // A name half-width of 1.2, a sprite half-width of 0.3 and a padding of 0.5 place
                // the badge at x = −2.0.
                transform.localPosition =
                        new Vector3(-value - labelRenderer.bounds.extents.x - padding, 0f);
            }
        }

        public int place
        {
            set
            {
                if (value > Config.main.totalLeadersInLeaderboard)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    gameObject.SetActive(true);
                    placeText.text = value.ToString();
                }
            }
        }
    }
}
