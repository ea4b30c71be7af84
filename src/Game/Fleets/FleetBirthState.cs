/*
 * Blinks a fleet's ships by fading one shared color's alpha down and up while enabled. Enter
 * enables it and restarts the timer. Each Update steps the alpha and recolors every added ship
 * until the birth duration passes; then the component disables itself and OnDisable makes the
 * ships opaque.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Fleets
{
    public class FleetBirthState : MonoBehaviour
    {
        private List<Ship> fleetShips;
        private float birthTime;

        private Color fleetColor;
        private float direction = -1f;

        private void Awake()
        {
            fleetShips = new List<Ship>(Config.main.maxShipsInFleet);
        }

        public void SetColor(Color color)
        {
            fleetColor = color;
        }

        public void AddShip(Ship ship)
        {
            fleetShips.Add(ship);
        }

        public void Enter()
        {
            enabled = true;
        }

        private void OnEnable()
        {
            birthTime = Time.time;
            direction = -1f;
        }

        private void OnDisable()
        {
            fleetColor = new Color(fleetColor.r, fleetColor.g, fleetColor.b, 1f);
            foreach (var ship in fleetShips)
            {
                ship.Colorize(fleetColor);
            }
        }

        public void Update()
        {
            bool birthFinished = Time.time - birthTime >= Config.main.fleetBirthDuration;
            if (birthFinished)
            {
                enabled = false;
                return;
            }

            // The alpha moves by twice the frame time over the blink duration, so with a 1 s blink
            // duration one fade from 1 to 0 takes 0.5 s.
            fleetColor.a += direction * Time.deltaTime / Config.main.fleetBlinkingDuration * 2f;

            if (fleetColor.a <= 0f)
            {
                direction = 1f;
            }
            else if (fleetColor.a >= 1f)
            {
                direction = -1f;
            }

            foreach (var ship in fleetShips)
            {
                ship.Colorize(fleetColor);
            }
        }
    }
}
