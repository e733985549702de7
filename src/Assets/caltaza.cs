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

	// valratia calls it on every frame, and on a tap of the panel's button: only that tap (obv_play) closes the panel
	public static void Hide () {
		if (!shown || !Input.GetMouseButtonDown(0)) return;
		RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
		if (hit.collider == null || hit.transform.name != "obv_play") return;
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
