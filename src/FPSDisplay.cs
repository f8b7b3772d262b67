/*
 * Shows frame time and FPS in the top-left corner, smoothed so the digits stay readable.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour {
	float deltaTime = 0.0f;
	
	void Update() {
		// This is an exponential moving average: each frame moves the estimate 10% toward the
		// latest delta.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}
	
	void OnGUI() {
		int w = Screen.width, h = Screen.height;
		
		GUIStyle style = new GUIStyle();
		
		// The label height and font size are 4% of the screen height, for example 40 px at a
		// height of 1000.
		Rect rect = new Rect(0, 0, w, h * 2 / 50);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 50;
		style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(rect, text, style);
	}
}
