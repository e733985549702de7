/*
 * Opens url when a left click's 2D raycast, cast from the mouse's world position, hits this
 * object's own collider.
 */
using UnityEngine;

public class open_url : MonoBehaviour {

	public string url;

	void Start () {
	
	}

	void Update () {
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit2D cast = Physics2D.Raycast(worldPos, Vector3.forward);

			if (cast.collider != null)
			{
				if (cast.collider.gameObject == gameObject)
				{
					Application.OpenURL(url);
				}
			}
		}
	}
}
