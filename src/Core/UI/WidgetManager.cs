using UnityEngine;

using System.Collections.Generic;

namespace Core.UI
{
	/// <summary>
	/// Manages game's menu widgets.
	/// </summary>
	public class WidgetManager : Singleton<WidgetManager> 
	{
		private Stack<Widget> widgets = new Stack<Widget>();

		/// <summary>
		/// Closes the top widget.
		/// </summary>
		public void CloseTopWidget()
		{
			// Throws on an empty stack. The widget below is not reactivated, because opening never
			// hid it.
			Widget widget = widgets.Pop ();
			widget.gameObject.SetActive (false);
		}

		/// <summary>
		/// Opens the widget.
		/// </summary>
		/// <param name="widget">Widget.</param>
		public void OpenWidget(Widget widget)
		{
			widgets.Push (widget);
			widget.gameObject.SetActive (true);
		}

		private void Update()
		{
			// Only the top widget handles key events.
			if (widgets.Count > 0)
				widgets.Peek ().ProcessKeyEvents ();
		}
	}
}
