/*
 * Caches this object's TextMesh at Start, alongside a streaming reference.
 */
using UnityEngine;

public class pingext : MonoBehaviour 
{
	public streaming strim;
	TextMesh text;

	void Start () {
		text = GetComponent<TextMesh>();
	}

	void Update () {
	}
}
