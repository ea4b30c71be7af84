/*
 * Shows a smoothed frame time and frame rate in a white label at the bottom-left of the screen.
 */
using UnityEngine;

namespace Core.Diagnostic {
	public class FPSDisplay : MonoBehaviour
	{
		private GUIStyle labelStyle;
		private Rect labelRect;
		private float deltaTime = 0.0f;
		 
		void Update()
		{
			// This is an exponential moving average that moves 10% toward the latest frame time.
			// For example, an estimate of 0.016 and a 0.026 frame give 0.017.
			deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		}
		
		void Start()
		{
			int width = Screen.width;
			int height = Screen.height;
			
			labelStyle = new GUIStyle();
			labelStyle.alignment = TextAnchor.UpperLeft;
			// Font size and label offset use 2% of the screen height read at Start, so later
			// resizes are not picked up.
			labelStyle.fontSize = height * 2 / 100;
			labelStyle.normal.textColor = Color.white;
			
			labelRect = new Rect(0, height - (height * 2 / 100), width, height);
		}

		void OnGUI()
		{
			float ms = deltaTime*1000f;
			float fps = 1.0f / deltaTime;
			string text = string.Format("{0:0.0} ms ({1:0.} fps)", ms, fps);

		    GUI.Label(labelRect, text, labelStyle);
		}

	}
}
