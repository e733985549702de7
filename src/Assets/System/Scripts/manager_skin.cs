/*
 * Dresses one piece from the sprite tables of the scene's MSD. SetSkin sets body, shadow and
 * highlight from num_body, then for the given type enables the needed skin layers and effects and
 * picks skin sprites by num_skin. Awake maps the type_skin preference to etype and applies the
 * saved skin only to player1 pieces; main.AITWO sets player2 skins.
 */
using UnityEngine;

public class manager_skin : MonoBehaviour {
	
	public SpriteRenderer blik;
	public SpriteRenderer body;
	public SpriteRenderer shadow;
	public SpriteRenderer skin1;
	public SpriteRenderer skin2;
	public pseudo3D ps3d;
	public bloom blm;
	public ZorderSprite zs;
	public posrot psk1;
	public posrot psk2;
	public MSD msd;
	/// <summary>
	/// SetSkin has no branch for main, so that type only updates the body sprites and resets
	/// rotation.
	/// </summary>
	public enum etype{easy,flags,premium,pseudo,d3D,main}

	public void SetSkin(etype type,int num_skin,int num_body){
		 // Indices outside a table are ignored, which keeps the previous sprites.
		 if(num_body >=0 && num_body<msd.mainSp.Length){
			 body.sprite	= msd.mainSp[num_body];
			 shadow.sprite	= msd.mainSh[num_body];
			 blik.sprite	= msd.mainSp[num_body];
		 }
		 // Both skin layers have their rotation reset before any type is applied.
		 skin1.transform.localRotation = Quaternion.identity;
		 skin2.transform.localRotation = Quaternion.identity;
		 // easy and flags use a single layer. premium, pseudo and d3D add the second layer and
		 // differ in bloom, pseudo3D, psk2 and z-order offset: 1, or 3 for d3D.
		 if(type == etype.easy){
			 skin1.enabled	= true;
			 skin2.enabled	= false;
			 blm.enabled	= false;
			 ps3d.enabled	= false;
			 psk2.enabled	= false;
			if(num_skin >=0 && num_skin<msd.Easy.Length){
			   skin1.sprite	= msd.Easy[num_skin];
			}
		}
		if(type == etype.flags){
			 skin1.enabled	= true;
			 skin2.enabled	= false;
			 blm.enabled	= false;
			 ps3d.enabled	= false;
			 psk2.enabled	= false;
			if(num_skin >=0 && num_skin<msd.Flags.Length){
				skin1.sprite = msd.Flags[num_skin];
			}
		}
		if(type == etype.premium){
			 skin1.enabled	= true;
			 skin2.enabled	= true;
			 blm.enabled	= true;
			 ps3d.enabled	= false;
			psk2.enabled	= false;
			zs.offset		= 1;
			skin2.transform.localPosition = Vector2.zero;
			if(num_skin >=0 && num_skin<msd.PremiumS1.Length){
				skin1.sprite 	= msd.PremiumS1[num_skin];
				skin2.sprite 	= msd.PremiumS2[num_skin];
				skin2.GetComponent<posrot>().isProj	= false;
			}
		}
		if(type	== etype.pseudo)
		{
			 skin1.enabled	= true;
			 skin2.enabled	= true;
			 blm.enabled	= false;
			 ps3d.enabled	= true;
			psk2.enabled	= false;
			ps3d.offsetY	= 0.025f;
			zs.offset		= 1;
			skin2.transform.localPosition = Vector2.zero;
			skin2.color		= new Color32(255,255,255,255);
			if(num_skin >=0 && num_skin<msd.PseudoS1.Length){
				skin1.sprite 	= msd.PseudoS1[num_skin];
				skin2.sprite 	= msd.PseudoS2[num_skin];
				skin2.GetComponent<posrot>().isProj	= false;
			}
		}
		if(type == etype.d3D){
			 skin1.enabled	= true;
			 skin2.enabled	= true;
			 blm.enabled	= false;
			 ps3d.enabled	= false;
			psk2.enabled	= true;
			ps3d.offsetY	= 0;
			zs.offset		= 3;
			skin2.color		= new Color32(255,255,255,255);
			skin2.transform.localPosition = Vector2.zero;
			if(num_skin >=0 && num_skin<msd.S3dS1.Length){
				skin1.sprite 	= msd.S3dS1[num_skin];
				skin2.sprite 	= msd.S3dS2[num_skin];
				skin2.GetComponent<posrot>().isProj	= true;
			}
		}
	}
	
	// Use this for initialization
	void Awake () {
		msd			= FindObjectOfType<MSD>();
		string s	= PlayerPrefs.GetString("type_skin");
		// An empty or unrecognised preference falls back to easy.
		etype type	= etype.easy;
		if(s == etype.easy.ToString()){
			type	= etype.easy;
		}
		if(s == etype.flags.ToString()){
			type	= etype.flags;
		}
		if(s == etype.premium.ToString())
		{
			type	= etype.premium;
		}
		if(s == etype.pseudo.ToString()){
			type	= etype.pseudo;
		}
		if(s == etype.d3D.ToString()){
			type	= etype.d3D;
		}
		int num_skin	= PlayerPrefs.GetInt("num_skin");
		int num_body	= PlayerPrefs.GetInt("num_base");
		if(GetComponent<fishka>().player == mt.eplayer.player1){
			SetSkin(type,num_skin,num_body);
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
