/*
 * Shows a rate prompt after the first win in either mode, unless the player already tapped it.
 */
using UnityEngine;

public class rateme : MonoBehaviour {

	public string url;
	
	void Start () {

		if (mt.user1.wins > 0 || mt.user1.fwins > 0)
		{
			// GetInt returns 0 for a missing key, so the prompt shows until the flag is saved.
			if (PlayerPrefs.GetInt("rateme") == 0)
				GetComponent<Animator>().SetTrigger("on");
		}
	}
	
	void Update () {
		if (Input.GetMouseButtonDown(0) && !mt.clickLock)
		{
			RaycastHit2D cast = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
			
			if (cast.collider != null)
			{
				if (cast.collider.gameObject == gameObject)
				{
					// Saving the flag keeps the prompt hidden at every later Start.
					PlayerPrefs.SetInt("rateme", 1);
					GetComponent<Animator>().SetTrigger("off");
					Application.OpenURL(url);
				}
			}
		}
	}
}
