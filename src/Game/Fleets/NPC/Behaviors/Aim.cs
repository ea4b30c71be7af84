/*
 * Behavior-tree action that points an NPC fleet in a direction chosen by a subclass, adds a random
 * aiming error, and reports Running for about as long as the ships need to turn.
 */
using Core.Math;
using UnityEngine;

namespace Game.Fleets.NPC.Behaviors
{
	public abstract class Aim : BaseNPCShipAction
	{
		[global::BehaviorDesigner.Runtime.Tasks.TooltipAttribute("Min angle the npc fleet may fault when it aims to the target.")]
		public global::BehaviorDesigner.Runtime.SharedFloat minAimFaultAngle = -5f;
		[global::BehaviorDesigner.Runtime.Tasks.TooltipAttribute("Max angle the npc fleet may fault when it aims to the target.")]
		public global::BehaviorDesigner.Runtime.SharedFloat maxAimFaultAngle = 5f;
		
		private float aimingCooldown;
		private float aimingStartTime;

		protected override void DoOnStart()
		{
			base.DoOnStart();
			var direction = this.GetAimDirection();
			// The error angle is drawn between the min and max fault angles; the defaults give up
			// to ±5°.
			direction = VectorMath2D.RotateAroundOrigin(direction,
					Random.Range(minAimFaultAngle.Value, maxAimFaultAngle.Value));
			// The turn time is the angle from the current heading, taken before the new direction
			// is set, divided by the angular speed: 90° at 180°/s keeps the task running for 0.5
			// s.
			aimingCooldown =
					Vector3.Angle(direction, fleet.Value.movingDirection) / Config.main.shipAngularSpeed;
			aimingStartTime = Time.time;
			fleet.Value.SetMovingDirection(direction.normalized);
		}

		protected override global::BehaviorDesigner.Runtime.Tasks.TaskStatus DoOnUpdate()
		{
			if (Time.time - aimingStartTime < aimingCooldown)
			{
				return global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
			}

			return global::BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
		}

		protected abstract Vector3 GetAimDirection();
	}
}
