using UnityEngine;

// Keeps a skin sprite upright while the chip turns; isProj shifts it off the centre of the table (3D look).
public class posrot : MonoBehaviour {

	public bool isProj;

	public float proj = 0.02f;

	void LateUpdate () {
		transform.rotation = Quaternion.identity;
		if (isProj) {
			transform.position = transform.parent.position * (1f + proj);
		}
	}
}
