/*
 * Shows the time since startup as minutes and seconds in a white label at the bottom-right of the
 * screen.
 */
using UnityEngine;

namespace Core.Diagnostic {
	public class TimeDisplay : MonoBehaviour
	{
		private GUIStyle labelStyle;
		private Rect labelRect;
		
		void Start()
		{
			int width = Screen.width;
			int height = Screen.height;
			
			labelStyle = new GUIStyle();
			labelStyle.alignment = TextAnchor.UpperLeft;
			labelStyle.fontSize = height * 2 / 100;
			labelStyle.normal.textColor = Color.white;
			
			labelRect = new Rect(0, height - (height * 2 / 100), width, height);
		}

		void OnGUI()
		{
			// The cast happens before division, so seconds are truncated; for example, 125.7 s
			// shows 02:05. Minutes grow past 99 instead of rolling into hours.
			int minutes = (int)Time.unscaledTime / 60;
			int seconds = (int)Time.unscaledTime % 60;
			string text = string.Format("{0:D2}:{1:D2}", minutes, seconds);
			
			// Right-aligns the label each frame by shifting x left by the measured text width.
			labelRect.x = Screen.width - labelStyle.CalcSize (new GUIContent(text)).x;
			
			GUI.Label(labelRect, text, labelStyle);

		}

	}
}
