using UnityEngine;

namespace Core.UI
{
	/// <summary>
	/// The base class for all widgets of the game's menu.
	/// </summary>
	public abstract class Widget : BaseGameEntity
	{
		/// <summary>
		/// Procs the key events.
		/// </summary>
		public abstract void ProcessKeyEvents();
	}
}
