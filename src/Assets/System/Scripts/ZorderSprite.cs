using UnityEngine;

// Z-order of a skin sprite: lower on the table draws on top; offset lifts a layer, OffsetY is the pseudo-3D lift.
[ExecuteInEditMode]
public class ZorderSprite : MonoBehaviour {

	public int offset;

	public float OffsetY;

	void LateUpdate () {
		// Higher on screen sorts further back. For example, y 0.5 with OffsetY 0 and offset 2
		// gives -50 + 2 = -48.
		GetComponent<Renderer>().sortingOrder = Mathf.RoundToInt((transform.position.y - OffsetY) * -100f) + offset;
	}
}
