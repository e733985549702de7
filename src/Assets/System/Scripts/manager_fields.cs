using UnityEngine;

public class manager_fields : MonoBehaviour {
	public SpriteRenderer background;
	public Sprite[] fields;
	// Use this for initialization
	void Start () {
		int a = PlayerPrefs.GetInt("field_selected");
		if(a < fields.Length && fields.Length > 0)
		{
			background.sprite = fields[a];
		}
	}
	// Update is called once per frame
	void Update () {
	}
}
