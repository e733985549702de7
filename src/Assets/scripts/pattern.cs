/*
 * Shows one skin card in the shop and handles its buy, select and upgrade clicks. set() runs in
 * Awake and again at the start of every Update. It pulls sprites and prices from the MSD found in
 * the scene, then rebuilds the price, label and button colour from isBuy, isSelected and
 * num_upgrade. Ownership and upgrade level are kept in PlayerPrefs under keys built from id. The
 * selected card writes its skin settings and "active_pattern", and every card takes isSelected
 * from that string, so only one card shows as selected.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class pattern : MonoBehaviour {

	public string id;
	public bool isFree = false;
	public int sortID;

	public manager_skin.etype type;

	public int num_skin;
	public int num_base;

	public bool isUpgrade = false;
	public int num_upgrade = 0;
	public int up1_base;
	public int up2_base;

	public bool isSelected = false;
	public bool isBuy = false;

	public int coins = 0;

	public Animator anim;
	public SpriteRenderer sk1;
	public SpriteRenderer sk2;
	public SpriteRenderer sp;
	public SpriteRenderer sh;
	public GameObject selected;
	public GameObject button;
	public TextMesh coins_text;
	public TextMesh button_text;
	public Animator aButton;
	public Color32 c_select;
	public Color32 c_upgrade;
	public Color32 c_buy;
	public Color32 c_text;

	MSD msd;

	public int coinsID;

	public AudioClip sound;
	public AudioClip click;

	void Awake(){
		msd = FindObjectOfType<MSD>();

		// id joins the type name and num_skin: premium with num_skin 3 gives "premium3", so the
		// keys become "isBuy-premium3" and "num_upgrade-premium3".
		id = type.ToString() + num_skin;
		if(PlayerPrefs.GetInt("isBuy-" + id) == 1)
			isBuy = true;
		if(isFree)
			isBuy = true;

		// A non-zero num_upgrade set on the object is kept; only 0 is replaced by the stored
		// level.
		if(num_upgrade == 0)
			num_upgrade = PlayerPrefs.GetInt("num_upgrade-" + id);

		if(anim != null){
			// Switching the Animator off and on restarts it before the 3D or Premium trigger is
			// set; OnEnable repeats this each time the card is enabled.
			anim.enabled = false;
			anim.enabled = true;
		}
		if(anim != null && type == manager_skin.etype.d3D)
			anim.SetTrigger("3D");
		if(anim != null && type == manager_skin.etype.premium)
			anim.SetTrigger("Premium");

		set();
	}

	void OnEnable(){
		if(anim != null){
			anim.enabled = false;
			anim.enabled = true;
		}
		if(anim != null && type == manager_skin.etype.d3D)
			anim.SetTrigger("3D");
		if(anim != null && type == manager_skin.etype.premium)
			anim.SetTrigger("Premium");
	}

	// Update is called once per frame
	void Update() {
		set();
		transform.name = type.ToString() + "_" + num_skin;
		if (Input.GetMouseButtonDown(0)) {
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector3.forward);
			if (hit.collider != null) {
				if (hit.collider.gameObject == button) {
				
					// This is checked before the buy branch, so the click that buys a card cannot
					// also upgrade it. Here coins holds the next tier price that set() computed
					// this frame.
					if(isSelected && isBuy && isUpgrade && num_upgrade < 2 && mt.money >= coins){
						num_upgrade++;
						mt.money -= coins;
						mt.SaveMoney();
						PlayerPrefs.SetInt("num_upgrade-" + id, num_upgrade);
					
						if(num_upgrade == 1)
							num_base = up1_base;
						if(num_upgrade == 2)
							num_base = up2_base;
						if(num_upgrade > 2)
							num_upgrade = 2;

						aButton.SetTrigger("push");
						if(sound != null)
							AudioSource.PlayClipAtPoint(sound, Vector3.zero, 0.3f);
					}
					else if(isSelected && isBuy && isUpgrade && num_upgrade < 2 && mt.money < coins){
						aButton.SetTrigger("error");
						Invoke("openInApp",0.3f);
					}

					// Buying also selects the card, so the select branch below is skipped, and the
					// isSelected block writes the skin settings in the same click.
					if(!isBuy && mt.money >= coins){
						isBuy = true;
						isSelected = true;
						mt.money -= coins;
						mt.SaveMoney();
						PlayerPrefs.SetInt("isBuy-" + id, 1);
						aButton.SetTrigger("push");
						if(sound != null)
							AudioSource.PlayClipAtPoint(sound, Vector3.zero, 0.3f);
					}
					if(!isBuy && mt.money < coins){
						aButton.SetTrigger("error");
						Invoke("openInApp",0.3f);
					}
					if(!isSelected && isBuy){
						isSelected = true;
						aButton.SetTrigger("push");
						if(click != null)
							AudioSource.PlayClipAtPoint(click, Vector3.zero,0.3f);
					}

					if(isSelected){
						gstat_manager.SetSkin(id);
						PlayerPrefs.SetString("type_skin", type.ToString());
						PlayerPrefs.SetInt("num_skin", num_skin);
						PlayerPrefs.SetInt("num_base", num_base);
						PlayerPrefs.SetString("active_pattern", id);
					}
				}
			}
		}

		if(PlayerPrefs.GetString("active_pattern") != id)
			isSelected = false;
		if(PlayerPrefs.GetString("active_pattern") == id)
			isSelected = true;

		if(isSelected == true)
			transform.localScale = Vector3.one;
		if(isSelected == false){
			transform.localScale = new Vector3(0.9f,0.9f,0.9f);
		}
	}
	void openInApp(){
	}

	void set(){
		// The price is rebuilt from zero as the base price plus the skin price, each multiplied by
		// msd.kvant: CoinsMainSp 5, CoinsEasy 10 and kvant 100 give 1500.
		coins = 0;

		sp.sprite = msd.mainSp[num_base];
		sh.sprite = msd.mainSh[num_base];

		coins += msd.CoinsMainSp[num_base] * msd.kvant;

		if(type == manager_skin.etype.easy){
			coins += msd.CoinsEasy[num_skin] * msd.kvant;
			sk2.sprite = msd.Easy[num_skin];
			sk1.sprite = null;
		}
		if(type == manager_skin.etype.flags){
			coins += msd.CoinsFlags[num_skin] * msd.kvant;
			sk2.sprite = msd.Flags[num_skin];
			sk1.sprite = null;
		}
		if(type == manager_skin.etype.premium){
			coins += msd.CoinsPremium[num_skin] * msd.kvant;
			sk2.sprite = msd.PremiumS1[num_skin];
			sk1.sprite = msd.PremiumS2[num_skin];
			sk1.transform.localPosition = Vector2.zero;
		}
		if(type == manager_skin.etype.pseudo){
			coins += msd.CoinsPseudo[num_skin] * msd.kvant;
			sk2.sprite = msd.PseudoS1[num_skin];
			sk1.sprite = msd.PseudoS2[num_skin];
			sk1.transform.localPosition = new Vector2(0f, 0.02f);
		}
		if(type == manager_skin.etype.d3D){
			coins += msd.CoinsS3dS1[num_skin] * msd.kvant;
			sk2.sprite = msd.S3dS1[num_skin];
			sk1.sprite = msd.S3dS2[num_skin];
			sk1.transform.localPosition = Vector2.zero;
		}

		coins_text.color = c_text;
		button_text.color = c_text;

		id = type.ToString() + num_skin;
		selected.SetActive(isSelected);

		// An owned upgradeable card shows the next tier's base price instead: up1_base at level 0,
		// up2_base at level 1, and 0 at level 2.
		if(isBuy && isUpgrade){
			coins = 0;
			if(num_upgrade == 0){
				coins = msd.CoinsMainSp[up1_base] * msd.kvant;
			}
			if(num_upgrade == 1){
				coins = msd.CoinsMainSp[up2_base] * msd.kvant;
			}
		}

		// The format groups thousands with a space, so 1500 gives "1 500"; Trim drops the leading
		// space of shorter values, so 500 gives "500".
		coins_text.text = coins.ToString("# ###").Trim();

		// Later matching ifs override earlier ones, so a selected card at level 2, or one without
		// upgrades, shows the selected label and "max" in place of the price.
		if(!isBuy){
			button_text.text = loc.get("buy");
			button.GetComponent<SpriteRenderer>().color = c_buy;
		}
		if(isBuy && !isSelected){
			button_text.text = loc.get("select");
			button.GetComponent<SpriteRenderer>().color = c_select;
		}
		if(isBuy && isSelected && num_upgrade < 2 && isUpgrade){
			button_text.text = loc.get("upgrade");
			button.GetComponent<SpriteRenderer>().color = c_upgrade;
		}
		if(isBuy && isSelected && num_upgrade == 2){
			button_text.text = loc.get("selected");
			coins_text.text = "max";
			button.GetComponent<SpriteRenderer>().color = c_select;
		}
		if(isBuy && isSelected && !isUpgrade){
			button_text.text = loc.get("selected");
			coins_text.text = "max";
			button.GetComponent<SpriteRenderer>().color = c_select;
		}

		// num_base follows the level only after the sprites were assigned, so an upgraded base
		// appears from the next set() call.
		if(isUpgrade){
			if(num_upgrade == 1)
				num_base = up1_base;
			if(num_upgrade == 2)
				num_base = up2_base;
		}

		// coinsID copies the final shown price, which CompareCoins in scroll sorts by.
		coinsID = coins;
	}
}
