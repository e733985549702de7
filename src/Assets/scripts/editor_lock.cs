using UnityEngine;

public class editor_lock : MonoBehaviour {

	public button but;
	public GameObject loc;

	// Use this for initialization
	void Start () {

		// The last block wins. The editor stays locked only when level is below 8 and editor_lock
		// is not 1.
		if (mt.user1.level < 8) {
			but.enabled = false;
			loc.SetActive(true);
		}

		if (PlayerPrefs.GetInt ("editor_lock") == 0 && mt.user1.level < 8) {
			but.enabled = false;
			loc.SetActive(true);
		}

		if (PlayerPrefs.GetInt ("editor_lock") == 1  || mt.user1.level >= 8) {
			but.enabled = true;
			loc.SetActive(false);
		}

	}

	// Update is called once per frame
	void Update () {
	}
}
