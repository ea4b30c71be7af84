/*
 * Pool of ships sharing one color. Each ship is set up inactive and colored before Init, so its
 * bullets start with that color, and it returns to the pool when it hides.
 */
using Core;
using UnityEngine;

namespace Game.Fleets
{
    public class ShipsPool : ObjectsPoolWithDelayedFill<Ship>
    {
        public ShipsPool(Color color, int size) : base(size, 1)
        {
            this.color = color;
        }

        public Color color { get; private set; }

        protected override void Setup(Ship ship)
        {
            ship.gameObject.SetActive(false);
            ship.OnShipHidden += OnShipHidden;
            ship.Colorize(color);
            ship.Init();
        }

        private void OnShipHidden(Ship ship)
        {
            ReturnObject(ship);
        }
    }
}
