/*
 * Shows the smoothed frame time and frame rate in the top left corner.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour {
    float deltaTime = 0.0f;

    void Update() {
		// Each frame moves the average a tenth of the way toward the latest frame time: from 0, a
		// 0.02 s frame gives 0.002.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI() {
		int w = Screen.width, h = Screen.height;
		
		GUIStyle style = new GUIStyle();
		
		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		// Font size is 2% of the screen height, so 1080 pixels gives 21.
		style.fontSize = h * 2 / 100;
		style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(rect, text, style);
    }
}
