using UnityEngine;

public class mouseCoods : MonoBehaviour {

	TextMesh coords;

	void Start () {
		DontDestroyOnLoad(gameObject);
		coords = GetComponent<TextMesh>();
	}

	void Update () {
	}
}
