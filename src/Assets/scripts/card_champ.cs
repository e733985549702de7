using UnityEngine;

public class card_champ : MonoBehaviour {
	public SpriteRenderer user1;
	public SpriteRenderer user2;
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
