using UnityEngine;

namespace Core.UI
{
	/// <summary>
	/// Filter effect give the scroll view items a fish eye effect. And cycles through each item.
	/// </summary>
	public class FishEyeScrollViewEffect : MonoBehaviour 
	{
		[Tooltip("The scale to decrease the size of items that are not under the selector. It is used to highlight the selected item.")]
		[Range(0, 1)]
		public float scale = 0.78f;

		[Tooltip("The refernce to game object which indicates selector which highlights the centered scroll view item.")]
		public Transform selector;

		public OnSelectedItemChangedDelegate OnSelectedItemChanged;

		[Tooltip("The minimum drag distance the selected item should be changed.")]
		public float minDragDistance = 50f;

		private const float SPEED_UP_ALIGNING_FACTOR = 20;
		private const float END_REACH_POSITION = 0.01f;
		private bool firstUpdate = true;
		private bool isAligning;
		private int selectedItemIndex;
		private Vector3 unselectedItemScale;
		private float dragStartX;

		#region UNITY LIFE CYCLE
		private void Awake()
		{
			// Read once in Awake, so later changes to scale do not affect the items.
			unselectedItemScale = new Vector3 (scale, scale);
		}

		private void Update()
		{
			// Snaps to the initial item once, instantly, and raises the change event.
			if (firstUpdate)
			{
				SetSelectedItem (selectedItemIndex);
				firstUpdate = false;
			}
			
			// move scroll view aligning against selector
			if (isAligning)
			{
				Vector3 selectedItemDesiredPosition = GetSelectedItemDesirablePosition ();

				// With a factor of deltaTime*20, each frame closes about a third of the gap at 60
				// fps. Alignment stops within 0.01 units on x.
				if (Mathf.Abs (transform.position.x - selectedItemDesiredPosition.x) > END_REACH_POSITION)
					transform.position = Vector3.Lerp (transform.position, selectedItemDesiredPosition, Time.deltaTime * SPEED_UP_ALIGNING_FACTOR);
				else
					isAligning = false;
			}
		}
		#endregion
		/// <summary>
		/// Sets the selected item.
		/// </summary>
		/// <param name="itemIndex">Item index.</param>
		public void SetSelectedItem(int itemIndex)
		{
			selectedItemIndex = itemIndex;
			UpdateItemsScale ();
			// Jumps at once, unlike the Move methods, which animate through isAligning.
			transform.position = GetSelectedItemDesirablePosition ();
			if (OnSelectedItemChanged != null)
				OnSelectedItemChanged (selectedItemIndex);
		}
		#region LOW LEVEL RESPONSIBILITIES
		/// <summary>
		/// Gets the desirable position of selected item that should be aligned to the selector position.
		/// </summary>
		/// <returns>The selected item desirable position.</returns>
		private Vector3 GetSelectedItemDesirablePosition()
		{
			// Needs a child at selectedItemIndex.
			Transform selectedItem = transform.GetChild (selectedItemIndex);
			// Shifting the container by the item's x offset from the selector puts the item under
			// it. With the item at 3, the selector at 1 and the container at 0, the result is -2.
			float distance = selectedItem.position.x - selector.position.x;
			return new Vector3(transform.position.x - distance, transform.position.y);
		}
		#endregion
		/// <summary>
		/// Gets the selected item index.
		/// </summary>
		/// <returns>The selected item index.</returns>
		public int GetSelectedItemIndex()
		{
			return selectedItemIndex;
		}

		/// <summary>
		/// Gets the total items.
		/// </summary>
		/// <value>The total items.</value>
		public int totalItems
		{
			get { return transform.childCount; }
		}
		#region BUTTON EVENTS
		/// <summary>
		/// Moves to next item.
		/// </summary>
		public void MoveNextItem()
		{
			// Clamped at the last item with no wrap. The event fires even when the index did not
			// change.
			if (++selectedItemIndex >= transform.childCount)
				selectedItemIndex = transform.childCount-1;
			UpdateItemsScale ();
			isAligning = true;

			if (OnSelectedItemChanged != null)
				OnSelectedItemChanged (selectedItemIndex);
		}

		/// <summary>
		/// Move to previous item.
		/// </summary>
		public void MovePreviousItem()
		{
			// Clamped at the first item with no wrap. The event still fires.
			if (--selectedItemIndex < 0)
				selectedItemIndex = 0;
			UpdateItemsScale ();
			isAligning = true;

			if (OnSelectedItemChanged != null)
				OnSelectedItemChanged (selectedItemIndex);
		}
		#endregion
		/// <summary>
		/// Notifies the component that user started to drag the scroll view.
		/// </summary>
		public void BeginDrag()
		{
			isAligning = false;
			dragStartX = transform.position.x;
		}

		/// <summary>
		/// Notifies the component that user ended the drag.
		/// </summary>
		public void EndDrag()
		{
			float currentPositionX = transform.position.x;

			// A drag of up to minDragDistance just realigns to the current item. A drag to the
			// left (x decreased) selects the next item.
			if (Mathf.Abs (currentPositionX - dragStartX) > minDragDistance) 
			{
				if (currentPositionX < dragStartX)
					MoveNextItem ();
				else
					MovePreviousItem ();
			}
			else
				isAligning = true;
		}
		#region LOW LEVEL RESPONSIBILITIES
		/// <summary>
		/// Updates the items scale.
		/// </summary>
		private void UpdateItemsScale()
		{
			for(int i=0; i<transform.childCount; i++)
			{
				Transform item = transform.GetChild (i);
				// Only the selected child is shown at full size.
				item.localScale = i != selectedItemIndex ? unselectedItemScale : Vector3.one;
			}
		}
		#endregion
		/// <summary>
		/// Notifies when selected item has changed.
		/// </summary>
		public delegate void OnSelectedItemChangedDelegate(int newSelectedIndex);
	}
}
