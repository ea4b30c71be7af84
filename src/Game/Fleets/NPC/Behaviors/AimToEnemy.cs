/*
 * Aims an NPC fleet at where its victim will be after predictionTime seconds at its current
 * velocity.
 */
using UnityEngine;

namespace Game.Fleets.NPC.Behaviors
{
	[global::BehaviorDesigner.Runtime.Tasks.TaskCategory("Fleet")]
	public class AimToEnemy : Aim
	{
		[global::BehaviorDesigner.Runtime.Tasks.TooltipAttribute("The reference to the fleet game object a npc fleet should attack.")]
		public Fleets.BehaviorDesigner.SharedFleet victim;
		[global::BehaviorDesigner.Runtime.Tasks.TooltipAttribute("Used to predict an enemy position for more accurate aiming.")]
		public global::BehaviorDesigner.Runtime.SharedFloat predictionTime = 0.5f;

		protected override Vector3 GetAimDirection()
		{
			// With the default 0.5 s, a victim at (10,0) moving at (0,2) is aimed at (10,1); the
			// fleet's own position is subtracted to get the direction.
			return victim.Value.transform.position + victim.Value.velocity * predictionTime.Value -
			       fleet.Value.position;
		}
	}
}
