/*
 * Also runs in the editor. It holds the object offsetY above its parent and passes the resulting
 * offset to zp.
 */
using UnityEngine;

[ExecuteInEditMode]
public class pseudo3D : MonoBehaviour {

	public ZorderSprite zp;

	public float offsetY = 0.016f;

	void Start () {
	
	}

	void Update () {
		// Needs a parent; with none, transform.parent is null and this line throws.
		transform.position = transform.parent.transform.position + new Vector3(0f, offsetY);

		if (zp != null)
		{
			zp.OffsetY = transform.position.y - transform.parent.position.y;
		}
	}
}
