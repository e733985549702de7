/*
 * Switches shop tabs on mouse click: the clicked tab is shown and coloured active, every tab is
 * hidden and dimmed first, and this object slides onto the clicked tab.
 */
using UnityEngine;

public class shop_tab : MonoBehaviour
{

	public GameObject[] tabs;
	public Vector3 start, stop;
	public float tLerp;
	public Color32 color_active, color_noactive;

	// Use this for initialization
	void Start()
	{
		if (tabs.Length > 0) {
			tabs [0].SendMessage ("show");
			this.transform.position = tabs [0].transform.position;
			start = this.transform.position;
			stop = this.transform.position;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Input.GetMouseButtonDown (0)) {
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
			if(hit.collider != null)
			{
				foreach(GameObject _tab in tabs)
				{
					if(hit.collider.gameObject == _tab)
					{
						foreach(GameObject _tab1 in tabs){
							_tab1.SendMessage("hide");
							_tab1.GetComponent<TextMesh>().color = color_noactive;
						}
						_tab.SendMessage("show");
						_tab.GetComponent<TextMesh>().color = color_active;
						start = _tab.transform.position;
						// stop keeps the current position, so the slide starts from wherever this
						// object is now.
						stop = this.transform.position;
						tLerp = Time.time + 0.1f;
					}
				}
			}
		}
		float startime = tLerp - Time.time;
		// The ratio falls from 1 to 0 over 0.1 s, so 0.05 s after a click the object is halfway.
		// Lerp clamps the ratio, so afterwards it rests at start.
		this.transform.position = Vector3.Lerp(start,stop,startime/0.1f);
	}
}
