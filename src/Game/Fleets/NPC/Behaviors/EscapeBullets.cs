/*
 * Keeps the fleet dodging bullets. On each update outside the cooldown, it gathers nearby bullet
 * colliders and raycasts along each bullet's right axis, up to a set limit. On the first bullet
 * whose ray would strike this fleet, it turns the fleet perpendicular to that bullet. The task
 * always reports Running, so it never ends on its own.
 */
using Core.BehaviorDesigner;
using Core.Math;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;


namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class EscapeBullets : BaseNPCShipAction
    {
        [Tooltip("How far to look for bullets.")]
        public SharedFloat lookForwardRadius;
        [Tooltip("The collision layer for bullets used when looking for danger bullets.")]
        public SharedLayerMask bulletsLayer;
        [Tooltip("The collision layer for fleet used when determing which bullet can hit a npc fleet.")]
        public SharedLayerMask fleetLayer;

        [Tooltip("The maximum amount of bullets to check for collision prediction. The greater value yields to a better simulation but more expensive.")]
        public SharedInt totalCheckedBullets = 5;

        [Tooltip("")]
        public SharedFloat escapeCooldown = 1.5f;

        private float lastEscapeTime;

        protected override TaskStatus DoOnUpdate()
        {
            // After a dodge, no check runs for escapeCooldown seconds (1.5 by default), which
            // gives the new heading time to take effect.
            if (Time.time - lastEscapeTime < escapeCooldown.Value)
            {
                return TaskStatus.Running;
            }

            Collider2D[] bullets = Physics2D.OverlapCircleAll(fleet.Value.position, lookForwardRadius.Value, bulletsLayer.Value);

            // Only the first totalCheckedBullets colliders are examined: 12 found with the default
            // of 5 checks just 5.
            int iterationLimit = Mathf.Min(bullets.Length, totalCheckedBullets.Value);

            for (int i = 0; i < iterationLimit; i++)
            {
                Vector3 direction = fleet.Value.position - bullets[i].transform.position;
                float distance = direction.magnitude;

                // Skips bullets already inside the fleet radius. It also skips bullets farther
                // away than any bullet can travel in its lifetime (bulletLifetime ×
                // maxBulletSpeed).
                bool isTooCloseToFly = distance <= fleet.Value.radius;

                bool isTooFarAway = distance >= Config.main.bulletLifetime * Config.main.maxBulletSpeed;

                if (isTooCloseToFly || isTooFarAway)
                {
                    continue;
                }

                // Casts from the bullet along its right axis for exactly the distance to the
                // fleet's center, and tests only fleetLayer.
                RaycastHit2D hit = Physics2D.Raycast(bullets[i].transform.position, bullets[i].transform.right, distance, fleetLayer.Value);

                bool didTheBulletHitTheFleet = hit.collider != null && hit.collider.gameObject == fleet.Value.gameObject;

                if (didTheBulletHitTheFleet)
                {
                    // Turns the fleet 90 degrees to either side of the bullet's right axis, picked
                    // at random, and restarts the cooldown.
                    fleet.Value.SetMovingDirection(VectorMath2D.RotateAroundOrigin(bullets[i].transform.right, Random.Range(0, 2) == 0 ? 90 : -90));
                    lastEscapeTime = Time.time;

                    break;
                }
            }

            return TaskStatus.Running;
        }
    }
}
