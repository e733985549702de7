using UnityEngine;

public static class caltaza {

	public static bool isConnection;
	static bool shown, exitPanel;

	// the panel comes with its own camera: the exit button hides the menu's
	public static void Show (int type, string text) {
		valratia v = Object.FindObjectOfType<valratia>();
		exitPanel = type == 1;
		v.transform.position = Vector3.zero;
		v.GetComponent<Camera>().enabled = shown = true;
		if (exitPanel) v.setSpriteExit();
	}

	public static void Hide () {
		if (!shown) return;
		shown = false;
		if (exitPanel) {
			Application.Quit();
			return;
		}
		valratia v = Object.FindObjectOfType<valratia>();
		v.GetComponent<Camera>().enabled = false;
		v.transform.position = new Vector3(1000, 1000, 0);
	}
}
