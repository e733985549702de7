/*
 * When this object's x position comes within 0.05 of the world origin, it shows its skin on the
 * preview object named "TestSkin" and writes its price into the total_coins_pay component. The
 * seleted flag latches on the first frame inside that band and is cleared once the object leaves,
 * so the work runs once per pass through the centre. The type field picks which MSD sprite array
 * num_skin indexes and which children of the preview change. Main skins fill the base price fields
 * of total_coins_pay, and every other type fills the skin price fields.
 */
using UnityEngine;

public class id_zap : MonoBehaviour {
	public manager_skin.etype type   ;
	public int num_skin ;
	public bool demo = false;
	public float angle;
	public bool seleted = false;
	private float time =0;
	public int coins;//цена
	private MSD msd;
	void Start () {
	// msd is looked up once here; Update then indexes its arrays with num_skin, so num_skin has to
	// be within the array that matches type.
	msd = FindObjectOfType<MSD>();
	}
	void Update ()
	{
		// Both bounds are exclusive: an x of exactly 0.05 or -0.05 counts as outside and resets
		// seleted.
		if((transform.position.x < 0.05f) && (transform.position.x > -0.05f))
		{
		   if(seleted == false)
		   {	
				seleted = true;
				// The preview is found by name on each selection rather than cached.
				GameObject dis = GameObject.Find("TestSkin");
				if(type == manager_skin.etype.main)
				{
					dis.GetComponent<SpriteRenderer>().sprite = msd.mainSh[num_skin];
					foreach (Transform child in dis.transform)
					{
						if(child.name == "1")
						{
							child.GetComponent<SpriteRenderer>().sprite = msd.mainSp[num_skin];
						}
					}
				}
				
				// For easy and flags the forward child's sprite is set to null, so a top layer
				// left over from a premium, pseudo or 3D preview is no longer drawn over the back.
				if(type == manager_skin.etype.easy)
				{
					foreach (Transform child in dis.transform)
					{
						if(child.name == "back")
						{
							child.GetComponent<SpriteRenderer>().sprite = msd.Easy[num_skin];
						}
						if(child.name == "forward")
						{
							child.GetComponent<SpriteRenderer>().sprite = null;
						}
					}
				}
				
				if(type == manager_skin.etype.flags)
				{
					foreach (Transform child in dis.transform)
					{
						if(child.name == "back")
						{
							child.GetComponent<SpriteRenderer>().sprite = msd.Flags[num_skin];
						}
						if(child.name == "forward")
						{
							child.GetComponent<SpriteRenderer>().sprite = null;
						}
					}
				}

				if(type == manager_skin.etype.premium)
				{
					foreach (Transform child in dis.transform)
					{
						if(child.name == "back")
						{
							child.GetComponent<SpriteRenderer>().sprite = msd.PremiumS1[num_skin];
						}
						if(child.name == "forward")
						{
							child.GetComponent<SpriteRenderer>().sprite = msd.PremiumS2[num_skin];
							child.transform.localPosition = Vector2.zero;
							child.GetComponent<SpriteRenderer>().sortingOrder = 2;
						}
					}
				}
				if(type == manager_skin.etype.pseudo)
				{
					foreach (Transform child in dis.transform)
					{
						if(child.name == "back")
						{
							child.GetComponent<SpriteRenderer>().sprite = msd.PseudoS1[num_skin];
						}
						if(child.name == "forward")
						{
							child.GetComponent<SpriteRenderer>().sprite = msd.PseudoS2[num_skin];
							// Unlike premium and 3D, the pseudo top layer sits 0.03 units above
							// the preview's centre.
							child.transform.localPosition = new Vector2(0f,0.03f);
							child.GetComponent<SpriteRenderer>().sortingOrder = 2;
						}
					}
				}
				if(type == manager_skin.etype.d3D)
				{
					foreach (Transform child in dis.transform)
					{
						if(child.name == "back")
						{
							child.GetComponent<SpriteRenderer>().sprite = msd.S3dS1[num_skin];
						}
						if(child.name == "forward")
						{
							child.GetComponent<SpriteRenderer>().sprite = msd.S3dS2[num_skin];
							child.transform.localPosition = Vector2.zero;
							// The 3D top layer uses sorting order 4, where premium and pseudo use
							// 2.
							child.GetComponent<SpriteRenderer>().sortingOrder = 4;
						}
					}
				}

				//prices
				total_coins_pay tcp = FindObjectOfType<total_coins_pay>();
				if(type == manager_skin.etype.main)
				{
					// The shown price is coins times msd.kvant in the "# ##0" format, whose space
					// is a literal. For example, 1000 becomes "1 000", and 50 becomes " 50", which
					// Trim turns into "50".
					tcp.Base.text = (coins*msd.kvant).ToString("# ##0").Trim();
					// b keeps the raw coins value, not the kvant-scaled one shown in the text.
					tcp.b = coins;
					tcp.base_num = num_skin;
				}else{
					// Non-main skins also record type next to skin_num, because the same index
					// points into a different array for each type.
					tcp.Skin.text = (coins*msd.kvant).ToString("# ##0").Trim();
					tcp.s = coins;
					tcp.type = type;
					tcp.skin_num = num_skin;
				}
		   }
		}else{seleted = false;}	
	}
}
