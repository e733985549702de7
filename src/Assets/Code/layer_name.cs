/*
 * Sets the Renderer's sorting layer and order from name_layer and id at start, then again whenever
 * either changes, including in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class layer_name : MonoBehaviour {

	public string name_layer;
	public int id;

	private string oldname;
	private int oldid;

	// Use this for initialization
	void Start () {
		gameObject.GetComponent<Renderer>().sortingLayerName = name_layer;
		gameObject.GetComponent<Renderer>().sortingOrder = id;

	}
	
	// Update is called once per frame
	void LateUpdate () {
	
		// Compares with the last applied values so the Renderer is written only after a change.
		if(name_layer!=oldname || id != oldid){
			gameObject.GetComponent<Renderer>().sortingLayerName = name_layer;
			gameObject.GetComponent<Renderer>().sortingOrder = id;
			oldname = name_layer;
			oldid = id;
		}

	}
}
