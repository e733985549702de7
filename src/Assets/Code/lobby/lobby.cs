/*
 * Drives the matchmaking screen. Start shows the local user and their skin, Update shuffles random
 * flags on the opponent slot while searching, and SetUser, called once an opponent is known, fills
 * in the opponent side and hides the screen after three seconds.
 */
using UnityEngine;

public class lobby : MonoBehaviour {

	public SpriteRenderer userIco1;
	public TextMesh userName1;
	public TextMesh userLevel1;

	public SpriteRenderer userIco2;
	public TextMesh userName2;
	public TextMesh userLevel2;

	public TextMesh state;
	public Animator anim;
	public bool isFind;
	public SpriteRenderer bskin1;
	public SpriteRenderer fskin1;

	public SpriteRenderer bskin2;
	public SpriteRenderer fskin2;
	MSD msd;
	public bool Dismiss;
	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
		userLevel1.text = mt.user1.level.ToString();
		if(mt.user1.ico!=null){
			userIco1.sprite = mt.user1.ico;
		}
		if(mt.user1.name!=string.Empty){
			userName1.text = mt.user1.name;		
		}

		msd = GameObject.FindObjectOfType<MSD>().GetComponent<MSD>();
		
		// Missing keys give an empty type and skin 0; an empty type matches no case in SetSkin, so
		// the default sprites stay.
		string type_skin = PlayerPrefs.GetString("type_skin");
		int num_skin = PlayerPrefs.GetInt("num_skin");
		SetSkin(type_skin,num_skin,fskin1,bskin1);


		isFind = false;
	}
	
	public void SetUser(){
		isFind = true;
		state.text = loc.get("startgame");
		anim.SetTrigger("find");
		Invoke("off",3f);
		userLevel2.text = mt.user2.level.ToString();
		if(mt.user2.ico!=null){
			userIco2.sprite = mt.user2.ico;
		}
		if(mt.user2.name!=string.Empty){
			userName2.text = mt.user2.name;		
		}
		SetSkin(mt.user2.typeskin,mt.user2.numskin,fskin2,bskin2);

	}

	void off(){
		this.gameObject.SetActive(false);
	}

	// Update is called once per frame

	
	void Update () {

		// The opponent's flags change every eighth frame until SetUser sets isFind.
		if(!isFind && Time.frameCount%8 == 0){
			fskin2.sprite = msd.Flags[Random.Range(0,msd.Flags.Length)];
			bskin2.sprite = msd.Flags[Random.Range(0,msd.Flags.Length)];
		}
	}

	/// <summary>
	/// Easy and flag skins use one sprite on both sides, while the other types take separate front
	/// and back arrays; num_skin must be a valid index into the chosen array.
	/// </summary>
	public void SetSkin(string type,int num_skin,SpriteRenderer forw,SpriteRenderer back){

		if(type == manager_skin.etype.easy.ToString()){
			forw.sprite = msd.Easy[num_skin];
			back.sprite = msd.Easy[num_skin];
		}

		if(type == manager_skin.etype.flags.ToString()){
			forw.sprite = msd.Flags[num_skin];
			back.sprite = msd.Flags[num_skin];
		}

		if(type == manager_skin.etype.premium.ToString()){
			forw.sprite = msd.PremiumS1[num_skin];
			back.sprite = msd.PremiumS2[num_skin];
		}

		if(type == manager_skin.etype.pseudo.ToString()){
			forw.sprite = msd.PseudoS1[num_skin];
			back.sprite = msd.PseudoS2[num_skin];
		}

		if(type == manager_skin.etype.d3D.ToString()){
			forw.sprite = msd.S3dS1[num_skin];
			back.sprite = msd.S3dS2[num_skin];
		}

	}

	/// <summary>
	/// Shows a fixed status text and sets the public Dismiss flag.
	/// </summary>
	internal void DismissInvite() {
		state.text = "Друг отменил вызов";
		Dismiss = true;
	}
}
