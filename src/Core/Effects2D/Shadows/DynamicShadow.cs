/*
 * Moves the shadow to its offset along the light direction whenever the object is about to render.
 */
using UnityEngine;

namespace Core.Effects2D.Shadows
{
	public class DynamicShadow : Shadow
	{
		protected void OnWillRenderObject ()
		{
			shadow.transform.position = transform.position + directionVector * size;
		}
	}
}
