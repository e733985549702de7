using UnityEngine;

// The glow of a premium skin: its sprite pulses.
public class bloom : MonoBehaviour {

	public float speed = 2f;

	void Update () {
		GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.75f + 0.25f * Mathf.Sin(Time.time * speed));
	}
}
