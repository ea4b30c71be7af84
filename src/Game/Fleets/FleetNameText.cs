/*
 * Keeps a fleet's name label upright beside the fleet and eases it outward or inward as the
 * fleet's radius changes. Setup writes the name and passes the text's half width to the place
 * label, so the badge sits left of the name.
 */
using UnityEngine;

namespace Game.Fleets
{
    public class FleetNameText : MonoBehaviour
    {
        [Tooltip("Name of the text renderer sorting layer.")]
        public string sortingLayer;

        [Tooltip("Name of the text renderer order within a sorting layer.")]
        public int orderInLayer;

        private Vector3 initialPosition;
        private TextMesh textMesh;
        private Fleet parent;
        private float currentNamePosition;
        private FleetPlaceLabel fleetPlaceLabel;
        private Renderer textRenderer;

        private void Awake()
        {
            parent = GetComponentInParent<Fleet>();
            textRenderer = GetComponent<Renderer>();
            fleetPlaceLabel = GetComponentInChildren<FleetPlaceLabel>();
        }

        private void Start()
        {
            SetupRenderer();
            // The offset set in the scene becomes the base distance that the animated radius is
            // added to.
            initialPosition = transform.localPosition;
        }

        private void SetupRenderer()
        {
            textRenderer.sortingOrder = orderInLayer;
            textRenderer.sortingLayerName = sortingLayer;
        }

        private void LateUpdate()
        {
            // Moves toward the fleet radius at half the separation speed and snaps once within one
            // step; a speed of 4 at 0.02 s per frame gives steps of 0.04.
            var separationSpeed = Config.main.shipsSeparationSpeed / 2f;
            var step = Time.deltaTime * separationSpeed;

            if (Mathf.Abs(currentNamePosition - parent.radius) > step)
            {
                currentNamePosition += currentNamePosition < parent.radius ? step : -step;
            }
            else
            {
                currentNamePosition = parent.radius;
            }

            // The world rotation is reset so the text stays level. The local offset is
            // counter-rotated by the parent's rotation, so the label stays on the same screen
            // side, pushed out by the current radius.
            transform.rotation = Quaternion.identity;
            transform.localPosition =
                    Quaternion.Inverse(parent.rotation) * initialPosition.normalized *
                    (initialPosition.magnitude + currentNamePosition);
        }

        public void Setup(string text)
        {
            // The TextMesh is looked up on the first Setup call and reused after that.
            if (textMesh == null)
            {
                textMesh = GetComponent<TextMesh>();
            }

            textMesh.text = text;
            fleetPlaceLabel.offset = textRenderer.bounds.extents.x;
        }

        public void SetPlace(int place)
        {
            fleetPlaceLabel.place = place;
        }
    }
}
