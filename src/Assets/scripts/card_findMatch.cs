using UnityEngine;

public class card_findMatch : MonoBehaviour {
	public SpriteRenderer user;
	public TextMesh score;
	
	public GameObject win1;
	public GameObject win2;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		
	}
	
	
}
