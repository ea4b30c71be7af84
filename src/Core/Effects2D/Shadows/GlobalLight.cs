/*
 * Publishes the scene's light direction through main; the last instance to run Awake replaces
 * earlier ones.
 */
using UnityEngine;

namespace Core.Effects2D.Shadows
{
	public class GlobalLight : MonoBehaviour
	{
		public static GlobalLight main;

		public LightDirection direction;
		
		void Awake ()
		{
			main = this;
		}
		
	}
}
