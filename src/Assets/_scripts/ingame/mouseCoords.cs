/*
 * Keeps this object alive across scene loads and caches its TextMesh; Update does nothing.
 */
using UnityEngine;

public class mouseCoords : MonoBehaviour {

	TextMesh coords;

	void Start () {
		DontDestroyOnLoad(gameObject);
		coords = GetComponent<TextMesh>();
	}

	void Update () {
	}
}
