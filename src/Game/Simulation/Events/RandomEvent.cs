using UnityEngine;

namespace Game.Simulation.Events {
	
	/// <summary>
	/// Represents an event which occures with a some probability.
	/// </summary>
	public abstract class RandomEvent : MonoBehaviour {

		/// <summary>
		/// Given in percent, 0 to 100, not as a 0 to 1 fraction.
		/// </summary>
		[Tooltip("Probability that event occures.")]
		[Range(0f, 100f)]
		public float probability;

		public abstract void Perform(Simulator simulator);

	}

}
