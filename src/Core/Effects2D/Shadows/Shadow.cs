/*
 * At Start, builds a child object that copies this sprite with the shadow material and sorting
 * settings. The copy is offset away from the global light by size along the chosen direction.
 * Subclasses decide whether that offset is refreshed later.
 */
using UnityEngine;

namespace Core.Effects2D.Shadows
{
	[RequireComponent(typeof (SpriteRenderer))]
	public abstract class Shadow : MonoBehaviour
	{
		public float size;
		
		public string sortingLayer;
		public int orderInLayer;

		public Material shadowMaterial;

		protected GameObject shadow;
		private SpriteRenderer shadowRenderer;

		protected Vector3 directionVector;
		
		protected virtual void Start ()
		{
			// GlobalLight.main is set in Awake, so a GlobalLight must be present before any Shadow
			// starts.
			Create (GlobalLight.main.direction);
		}
		
		private void Create (LightDirection lightDirection)
		{
			directionVector = GetDirectionVector (lightDirection);

			shadow = new GameObject ();
			shadow.name = "Shadow";
			shadowRenderer = shadow.AddComponent<SpriteRenderer> ();

			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer> ();
			shadowRenderer.sprite = spriteRenderer.sprite;
			shadowRenderer.material = shadowMaterial;
			shadowRenderer.sortingOrder = orderInLayer;
			shadowRenderer.sortingLayerName = sortingLayer;

			shadow.transform.rotation = transform.rotation;

			shadow.transform.position = transform.position + directionVector * size;
			// Transform values are set in world terms before parenting. Assigning parent keeps the
			// world transform, so the shadow matches the object's visible size.
			shadow.transform.localScale = transform.lossyScale;

			shadow.transform.parent = transform;
		}

		private static Vector3 GetDirectionVector (LightDirection lightDirection)
		{
			switch (lightDirection) {
				// The offset points away from the light; for example, light from the left pushes
				// the shadow right. Diagonal vectors are not normalized, so their offset is about
				// 1.41 times size.
				case LightDirection.Left: return new Vector3 (1, 0, 0);
				case LightDirection.Right: return new Vector3 (-1, 0, 0);
				case LightDirection.Up: return new Vector3 (0, -1, 0);
				case LightDirection.Down: return new Vector3 (0, 1, 0);
				case LightDirection.LeftUp: return new Vector3 (1, -1, 0);
				case LightDirection.RightUp: return new Vector3 (-1, -1, 0);
				case LightDirection.LeftDown: return new Vector3 (1, 1, 0);
				case LightDirection.RightDown: return new Vector3 (-1, 1, 0);
			}
			
			// Any other value gives a zero vector, which leaves the shadow at the object's own
			// position.
			return new Vector3 ();
		}
	}
}
