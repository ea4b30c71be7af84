/*
 * Places the shadow once, marks it static and disables this component after setup.
 */
using UnityEngine;

namespace Core.Effects2D.Shadows
{
	public class StaticShadow : Shadow
	{
		protected override void Start ()
		{
			base.Start ();
			shadow.isStatic = true;
			enabled = false;
		}
	}
}
