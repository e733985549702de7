/*
 * Slides this highlight over 0.4 seconds to whichever of the six tab objects is clicked, and
 * toggles their bdselect components so that only the clicked tab is enabled. At Start it slides
 * from where it stands onto BASE.
 */
using UnityEngine;

public class red_tabs : MonoBehaviour {
public GameObject BASE;
public GameObject EASY;
public GameObject FLAGS;
public GameObject PREMIUM;
public GameObject PSEUDO;
public GameObject D3D;

public Vector3 start;
public Vector3 end;
public float t;
	void Start () {
	start = transform.position;
	end = BASE.transform.position;	
	t = Time.time + 0.4f;
	}
	void Update ()
	{
		// The factor (t - now)/0.4 goes from 1 to 0, moving the highlight from start to end. After
		// t it goes negative, and Lerp clamps it, so the highlight stays on end.
		transform.position = Vector3.Lerp(end,start,(t - Time.time)/0.4f);
		
		if(Input.GetMouseButtonDown(0))
		{
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector3.forward);
			if(hit.collider != null)
			{
				if(hit.collider.gameObject == BASE || hit.collider.gameObject == EASY || hit.collider.gameObject == FLAGS || hit.collider.gameObject == PREMIUM || hit.collider.gameObject == PSEUDO || hit.collider.gameObject == D3D)
				{
					// Restarting from the current position lets a click during a slide continue
					// smoothly from where the highlight is.
					start = transform.position;
					end = hit.collider.gameObject.transform.position;
					t = Time.time + 0.4f;
					// Every tab is disabled first, so the enable call below leaves exactly the hit
					// tab enabled.
					BASE.GetComponent<bdselect>().SetDisabled();
					EASY.GetComponent<bdselect>().SetDisabled();
					FLAGS.GetComponent<bdselect>().SetDisabled();
					PREMIUM.GetComponent<bdselect>().SetDisabled();
					PSEUDO.GetComponent<bdselect>().SetDisabled();
					D3D.GetComponent<bdselect>().SetDisabled();
					hit.collider.GetComponent<bdselect>().SetEnabled();
				}
			}
		}
	}
}
