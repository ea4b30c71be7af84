/*
 * Moves the controlled fleet in straight legs of random length. Each time a leg runs out, it turns
 * by a random angle relative to the fleet's current orientation. DoOnStart only times the first
 * leg and leaves the heading as it is. DoOnUpdate always reports Running, so a parent task or
 * subclass such as TimeLimitWander has to end it.
 */
using Core.Math;
using Game.Fleets.NPC.BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Game.Fleets.NPC.Behaviors
{
    [TaskCategory("Fleet")]
    public class Wander : BaseNPCShipAction
    {
        /// <summary>
        /// The time the current leg began; together with wanderDuration it decides when the next
        /// turn happens.
        /// </summary>
        private float wanderStartTime;

        /// Duration in seconds of moving in the forward direction.
        private float wanderDuration;

        [Tooltip("Minimum duration in seconds of moving in the forward direction.")]
        public SharedFloat minForwardMovingDuration = 0.5f;

        [Tooltip("Maximum duration in seconds of moving in the forward direction.")]
        public SharedFloat maxForwardMovingDuration = 2.0f;

        [Tooltip("Minimum rotation angle in degrees.")]
        public SharedFloat minRotationAngle = 5.0f;

        [Tooltip("Maximum rotation angle in degrees.")]
        public SharedFloat maxRotationAngle = 180.0f;

        protected override void DoOnStart()
        {
            base.DoOnStart();
            SelectWanderDuration();
        }

        /// <summary>
        /// Uses &gt;= with Time.time, so a turn happens on the first update at or after the leg's
        /// end.
        /// </summary>
        protected override TaskStatus DoOnUpdate()
        {
            if (Time.time - wanderStartTime >= wanderDuration)
            {
                ChangeMovingDirection();
            }

            return TaskStatus.Running;
        }
        public override void OnReset()
        {
            base.OnReset();

            minForwardMovingDuration = 0.5f;
            maxForwardMovingDuration = 2.0f;

            minRotationAngle = 5.0f;
            maxRotationAngle = 180.0f;
        }
        /// <summary>
        /// Picks the new heading first, then restarts the timer for a fresh random leg.
        /// </summary>
        private void ChangeMovingDirection()
        {
            SetMovingDirection();
            SelectWanderDuration();
        }
        private void SetMovingDirection()
        {
            // The rolled angle is added to the fleet's orientation and then applied to
            // Vector3.right. The new heading is therefore relative to where the fleet faces, not
            // an absolute direction.
            float angle = Random.Range(minRotationAngle.Value, maxRotationAngle.Value);

            angle += fleet.Value.orientation;

            Vector3 newMovingDirection = VectorMath2D.RotateAroundOrigin(Vector3.right, angle);

            fleet.Value.SetMovingDirection(newMovingDirection);
        }
        /// <summary>
        /// Float Random.Range includes both ends, so the defaults give legs of 0.5 to 2 seconds.
        /// </summary>
        private void SelectWanderDuration()
        {
            wanderDuration = Random.Range(minForwardMovingDuration.Value, maxForwardMovingDuration.Value);
            wanderStartTime = Time.time;
        }
    }
}
