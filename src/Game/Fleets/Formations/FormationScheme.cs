/*
 * Parses one fleet formation from text and places ships into it. The constructor reads the slot
 * positions, centers them on their bounding box, records the farthest slot distance as the radius,
 * and sorts the slots. ArrangeShips snaps ships into slots, OrganizeShips steers them there each
 * physics step, and ReorderShips gives ships the nearest free slots after a size or heading
 * change. All three map list index i to slot i, so ship and slot counts must match.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Game.Fleets.Formations
{
    public class FormationScheme
    {
        private const string SHIP_IN_THIS_POSITION_MARKER = ">";
        private const float SCALE_FACTOR = 1f;

        private List<Vector3> positions = new List<Vector3>();
        
        public float radius { get; private set; }

        private HashSet<Ship> usedShips = new HashSet<Ship>();

        public FormationScheme(string settings)
        {
            var reader = new StringReader(settings);
            var bounds = new Rect();
            // Only the first line is read: a ship count, then an x, y and sprite id for each ship,
            // separated by single spaces.
            var shipsInfo = reader.ReadLine().Split(' ');
            var totalShips = int.Parse(shipsInfo[0]);

            for (int shipIndex = 0, valueIndex = 1; shipIndex < totalShips; shipIndex++)
            {
                var posOnFormalSheetX = float.Parse(shipsInfo[valueIndex++]) * SCALE_FACTOR;
                var posOnFormalSheetY = float.Parse(shipsInfo[valueIndex++]) * SCALE_FACTOR;
                var spriteId = int.Parse(shipsInfo[valueIndex++]);
                var scaledPosition = new Vector3(posOnFormalSheetX, posOnFormalSheetY);
                positions.Add(scaledPosition);

                if (bounds.xMin > posOnFormalSheetX)
                {
                    bounds.xMin = posOnFormalSheetX;
                }

                if (bounds.xMax < posOnFormalSheetX)
                {
                    bounds.xMax = posOnFormalSheetX;
                }

                if (bounds.yMin > posOnFormalSheetY)
                {
                    bounds.yMin = posOnFormalSheetY;
                }

                if (bounds.yMax < posOnFormalSheetY)
                {
                    bounds.yMax = posOnFormalSheetY;
                }
            }

            // Positions are shifted so the bounds center becomes the origin. Slots at (0,0) and
            // (2,0) have center (1,0), become (−1,0) and (1,0), and give radius 1.
            for (var i = 0; i < positions.Count; i++)
            {
                positions[i] -= (Vector3) bounds.center;

                if (positions[i].magnitude > radius)
                {
                    radius = positions[i].magnitude;
                }
            }

            positions.Sort((v1, v2) => Compare(v1, v2));
        }

        /// <summary>
        /// Orders by x ascending and, for equal x, by y descending: (0,2) comes before (0,1), which
        /// comes before (1,0).
        /// </summary>
        private int Compare(Vector2 a, Vector2 b)
        {
            if (a.x < b.x)
            {
                return -1;
            }

            if (a.x == b.x)
            {
                if (a.y == b.y)
                {
                    return 0;
                }

                if (a.y > b.y)
                {
                    return -1;
                }

                return 1;
            }


            return 1;
        }

        public void ArrangeShips(List<Ship> ships, Vector3 fleetPosition, Quaternion rotation)
        {
            for (var i = 0; i < ships.Count; i++)
            {
                var shipPosition = fleetPosition + rotation * positions[i];
                ships[i].position = shipPosition;
                // Earlier slots draw on top: slot 0 gets order 80 and slot 5 gets 70.
                ships[i].SetSortingOrder(80 - i * 2);
            }
        }

        public void OrganizeShips(List<Ship> ships, Vector3 fleetPosition, Quaternion rotation)
        {
            // When the counts differ, the call logs and moves no ship, so ships keep only their
            // base velocity until the counts agree.
            if (ships.Count != positions.Count)
            {
                Debug.Log("Something wrong");
                return;
            }

            for (var i = 0; i < ships.Count; i++)
            {
                var target = fleetPosition + rotation * positions[i];
                var shipSpeed = (Vector2) (target - ships[i].position);

                // A ship far from its slot gets an extra shipsSeparationSpeed toward it, added to
                // the velocity MoveShips set. A ship close enough is placed on the slot.
                if (Vector2.SqrMagnitude(shipSpeed) > Time.fixedDeltaTime * Config.main.shipsSeparationSpeed)
                {
                    ships[i].velocity += shipSpeed.normalized * Config.main.shipsSeparationSpeed;
                }
                else
                {
                    ships[i].position = target;
                }
            }
        }

        public void ReorderShips(List<Ship> ships, Vector3 fleetPosition, Quaternion rotation)
        {
            // Holds the ships already given a slot during this pass.
            usedShips.Clear();

            // Greedy: going slot by slot in sorted order, the nearest unused ship is swapped into
            // index i, and the ship it displaces takes the chosen ship's old index, still unused.
            // This needs at least as many ships as slots.
            for (var i = 0; i < positions.Count; i++)
            {
                var target = fleetPosition + rotation * positions[i];
                var nearestShip = GetNearestShip(ships, target);
                var index = ships.IndexOf(nearestShip);
                ships[index] = ships[i];
                ships[i] = nearestShip;
                usedShips.Add(nearestShip);
            }

            for (var i = 0; i < ships.Count; i++)
            {
                ships[i].SetSortingOrder(80 - i * 2);
            }
        }

        private Ship GetNearestShip(List<Ship> ships, Vector3 pos)
        {
            var bestTarget = 0;

            // Skips leading ships that already hold a slot to find a first candidate, then scans
            // the rest for a closer unused ship by squared distance.
            while (usedShips.Contains(ships[bestTarget]))
            {
                bestTarget++;
            }

            var closestShip = ships[bestTarget];
            var closestDistanceSqr = (pos - closestShip.position).sqrMagnitude;

            for (var potentialTarget = bestTarget + 1; potentialTarget < ships.Count; potentialTarget++)
            {
                if (!usedShips.Contains(ships[potentialTarget]))
                {
                    var dSqrToTarget = (pos - ships[potentialTarget].position).sqrMagnitude;

                    if (dSqrToTarget < closestDistanceSqr)
                    {
                        closestShip = ships[potentialTarget];
                        closestDistanceSqr = dSqrToTarget;
                    }
                }
            }

            return closestShip;
        }
    }
}
