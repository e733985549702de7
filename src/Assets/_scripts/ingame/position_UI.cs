/*
 * Places x at the left or right screen edge in world units plus offset, either every frame or,
 * with noupdate, once; it also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class position_UI : MonoBehaviour {
	
	public bool left;
	public bool right;
	public float offset;
	public bool noupdate;
	bool one_update;

	void Start () {

	}

	void Update () {

		if (!noupdate)
		{
			// x is the right screen edge; -x is the left edge only when the camera is centred at
			// x=0.
			float x = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)).x;
			
			if (left) transform.position = new Vector3(-x + offset, transform.position.y, transform.position.z);
			if (right) transform.position = new Vector3(x + offset, transform.position.y, transform.position.z);
		}

		if (noupdate && !one_update)
		{
			one_update = true;
			float x = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)).x;
			
			if (left) transform.position = new Vector3(-x + offset, transform.position.y, transform.position.z);
			if (right) transform.position = new Vector3(x + offset, transform.position.y, transform.position.z);
		}
	}
}
