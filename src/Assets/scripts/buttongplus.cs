/*
 * Creates a persistent native plus-one button for PlusUrl at start, placed at the screen point pos
 * converted to world coordinates and cut to integers, and shows a native message when it is
 * clicked.
 */
using UnityEngine;

public class buttongplus : MonoBehaviour {

	public string PlusUrl;
	public Vector2 pos;

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (gameObject);
		AN_PlusButton PlusOne = new AN_PlusButton (PlusUrl, AN_PlusBtnSize.SIZE_STANDARD, AN_PlusBtnAnnotation.ANNOTATION_BUBBLE);
		PlusOne.SetPosition ((int)Camera.main.ScreenToWorldPoint (pos).x, (int)Camera.main.ScreenToWorldPoint (pos).y);


		PlusOne.ButtonClicked += ButtonClicked;
	}

	private void ButtonClicked() {
		AndroidMessage.Create("Click Detected", "Plus Button Click Detected");
	}
	// Update is called once per frame
	void Update () {

		}


}
