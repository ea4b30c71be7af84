using UnityEngine;
using UnityEngine.UI;

using System.Collections;

namespace Core.UI.Effects
{
	/// <summary>
	/// Smoothly shows the count up of a value.
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class CountUpText : MonoBehaviour 
	{
		private Text textComponent;

		[Tooltip("Count up duration in seconds.")]
		public float countDuration = 1f;

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public int value
		{
			set
			{
				if (textComponent == null)
					textComponent = GetComponent<Text> ();
				this.textComponent.text = value.ToString ();
			}
			// Parses the displayed text, so this throws if the text is not a plain integer.
			get { return int.Parse (textComponent.text); }
		}

		#region UNITY LIFE CYCLE
		private void Awake()
		{
			textComponent = GetComponent<Text> ();
		}
		#endregion
		/// <summary>
		/// Starts the count up.
		/// </summary>
		/// <param name="maxValue">Max value.</param>
		/// <param name="callback">Callback when count up finished.</param>
		public void StartCountUp(int maxValue, OnCountUpFinishedDelegate callback)
		{
			// Stopping the running count keeps two coroutines from writing the text; the stopped
			// count's callback never fires.
			StopAllCoroutines ();
			StartCoroutine (CountUp (value, maxValue, callback));
		}

		/// <summary>
		/// Starts the count up.
		/// </summary>
		/// <param name="minValue">Minimum value.</param>
		/// <param name="maxValue">Max value.</param>
		/// <param name="callback">Callback when count up finished.</param>
		public void StartCountUp(int minValue, int maxValue, OnCountUpFinishedDelegate callback)
		{
			StopAllCoroutines ();
			StartCoroutine (CountUp (minValue, maxValue, callback));
		}

		/// <summary>
		/// Counts up from minValue to maxValue.
		/// </summary>
		/// <returns>The enumerator.</returns>
		/// <param name="minValue">Minimum value.</param>
		/// <param name="maxValue">Max value.</param>
		/// <param name="callback">Callback when count up finished.</param>
		private IEnumerator CountUp(int minValue, int maxValue, OnCountUpFinishedDelegate callback)
		{
			// Units per second. From 0 to 500 over 1 second, a 60 fps frame adds 8 (8.33
			// truncated).
			float stepPerSecond = (maxValue - minValue) / countDuration;
			textComponent.text = minValue.ToString ();
			int currentValue = minValue;

			// If minValue is already at or above maxValue, no frame is waited and the text ends at
			// maxValue.
			while (currentValue < maxValue)
			{
				yield return new WaitForEndOfFrame ();
				int updateValue = (int)(stepPerSecond * Time.deltaTime);

				// A per-frame step that truncates to zero (small range or short frame) jumps
				// straight to maxValue, so the loop cannot stall.
				if (updateValue == 0)
					currentValue = maxValue;
				else if (currentValue > maxValue)
					currentValue = maxValue;
				else
					currentValue += updateValue;
				
				textComponent.text = currentValue.ToString ();
			} 

			// The last step can overshoot, so the text is pinned to maxValue before the callback.
			currentValue = maxValue;
			textComponent.text = currentValue.ToString ();

			if (callback != null)
				callback ();
		}

		/// <summary>
		/// The delegate that notifies when the count up finishes.
		/// </summary>
		public delegate void OnCountUpFinishedDelegate();
	}
}
