/*
 * Swaps a child image's sprite while the pointer is held on this object. The sprite present at
 * Awake is cached, and EventTrigger entries set pressedSprite on pointer down and restore the
 * cached sprite on pointer up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Core.UI
{	
	/// <summary>
	/// Extends button features with menu big buttons.
	/// </summary>
	[RequireComponent(typeof(EventTrigger))]
	public class BigButton : MonoBehaviour 
	{
		[Tooltip("The pressed button state sprite.")]
		public Sprite pressedSprite;

		[Tooltip("Child game object with image component to show the button image.")]
		public Image buttonImage;

		private Sprite initialSprite;
		private EventTrigger trigger;

		#region UNITY LIFE CYCLE
		private void Awake()
		{
			CacheInitialSprite ();
			SubscribeToPointerEvents ();
		}
		#endregion
		/// <summary>
		/// Reads buttonImage.sprite once, so a sprite assigned to it later is replaced by this
		/// cached one on the next pointer up.
		/// </summary>
		private void CacheInitialSprite()
		{
			initialSprite = buttonImage.sprite;
		}

		private void SubscribeToPointerEvents()
		{
			trigger = GetComponent<EventTrigger> ();

			EventTrigger.Entry PointerDownEntry = new EventTrigger.Entry();
			PointerDownEntry.eventID = EventTriggerType.PointerDown;
			PointerDownEntry.callback.AddListener((BaseEventData data) => { buttonImage.sprite = pressedSprite; });
			trigger.triggers.Add(PointerDownEntry);

			EventTrigger.Entry PointerUpEntry = new EventTrigger.Entry();
			PointerUpEntry.eventID = EventTriggerType.PointerUp;
			PointerUpEntry.callback.AddListener((BaseEventData data) => { buttonImage.sprite = initialSprite; });
			trigger.triggers.Add(PointerUpEntry);
		}
	}
}
