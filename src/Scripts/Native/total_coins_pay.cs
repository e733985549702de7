/*
 * Shows the total price of a chosen base and skin, and handles the pay button. Update rebuilds
 * Total whenever the Base or Skin text changes. A click that hits button_pay either charges (b +
 * s) times msd.kvant from mt.money, saves the selection to PlayerPrefs and loads
 * patterns_construct after 0.1 s, or plays an error animation. Start and qskin read back the saved
 * skin type and numbers.
 */
using UnityEngine;

public class total_coins_pay : MonoBehaviour {

public TextMesh Base;
public TextMesh Skin;
public TextMesh Total;

private string sBase;
private string sSkin;

public GameObject button_pay;
public manager_skin.etype type  ;
public int skin_num;
public int base_num;
public int b =0;//base
public int s=0;//skin
public manager_skin.etype stype;
public int n_b;//current
public int n_s;//current
private MSD msd;
public AudioClip sound; 

	void Start () {
		//type_skin
		string sb = PlayerPrefs.GetString("type_skin");
		stype = manager_skin.etype.easy;
		// A saved name that matches none of these leaves stype as easy.
		if(sb == manager_skin.etype.easy.ToString()){stype = manager_skin.etype.easy;}
		if(sb == manager_skin.etype.flags.ToString()){stype = manager_skin.etype.flags;}
		if(sb == manager_skin.etype.premium.ToString()){stype = manager_skin.etype.premium;}
		if(sb == manager_skin.etype.pseudo.ToString()){stype = manager_skin.etype.pseudo;}
		if(sb == manager_skin.etype.d3D.ToString()){stype = manager_skin.etype.d3D;}
		
		
		n_s = PlayerPrefs.GetInt("num_skin");
		n_b = PlayerPrefs.GetInt("num_base");
		msd = FindObjectOfType<MSD>();
	}
	
private bool  qskin()
{
		//type_skin
		string sb = PlayerPrefs.GetString("type_skin");
		stype = manager_skin.etype.easy;
		if(sb == manager_skin.etype.easy.ToString()){stype = manager_skin.etype.easy;}
		if(sb == manager_skin.etype.flags.ToString()){stype = manager_skin.etype.flags;}
		if(sb == manager_skin.etype.premium.ToString()){stype = manager_skin.etype.premium;}
		if(sb == manager_skin.etype.pseudo.ToString()){stype = manager_skin.etype.pseudo;}
		if(sb == manager_skin.etype.d3D.ToString()){stype = manager_skin.etype.d3D;}
		
		n_s = PlayerPrefs.GetInt("num_skin");
		n_b = PlayerPrefs.GetInt("num_base");
// True only when this component's base_num, type and skin_num all equal the saved selection.
return  ((base_num == n_b) && (type == stype) && (skin_num == n_s));
}
	
	
	void Update () {
		//обновляем тотал если матаниекс
		if((sBase != Base.text) || (sSkin != Skin.text))
		{
			// sBase and sSkin start null, so the total is computed on the first frame and then
			// only after those texts change; for example b=2, s=3, kvant=10 gives 50.
			Total.text = ((b*msd.kvant)+(s*msd.kvant)).ToString("# ###").Trim();// локальная валюта
			sBase = Base.text;
			sSkin = Skin.text;
		}
		
		//покупка, кнопка внизу	
		if(Input.GetMouseButtonDown(0))
		{
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector3.forward);
			if(hit.collider != null)
			{
				if(hit.collider.gameObject == button_pay)
				{
					// The price is recomputed from b, s and msd.kvant at click time rather than
					// read from Total.
					if(mt.money >= ((b*msd.kvant)+(s*msd.kvant)))
					{
						// The value under createconstruct picks the slot; the choice is stored as
						// the current skin and also under keys joined with that value.
						string num_construct = PlayerPrefs.GetString("createconstruct");
						PlayerPrefs.SetString ("type_skin" , type.ToString ());
						PlayerPrefs.SetInt ("num_skin",skin_num);
						PlayerPrefs.SetInt ("num_base",base_num);
						
						PlayerPrefs.SetString ("type"+num_construct , type.ToString ());
						PlayerPrefs.SetInt ("numskin"+num_construct,skin_num);
						PlayerPrefs.SetInt ("numbase"+num_construct,base_num);
						PlayerPrefs.SetInt (num_construct+"empty",1);
						
						PlayerPrefs.SetString ("selectconscruct",num_construct);
						PlayerPrefs.SetString("active_pattern", string.Empty);
						button_pay.GetComponent<Animator>().SetTrigger("push");//слайд
					    // Money is deducted after the PlayerPrefs writes and then saved through
					    // mt.SaveMoney.
					    mt.money = mt.money - ((b*msd.kvant)+(s*msd.kvant));
						mt.SaveMoney ();
						if (sound != null) { AudioSource.PlayClipAtPoint(sound ,Vector3.zero,0.3f);   }
						// The short delay lets the push trigger and sound start before Open
						// replaces the scene.
						Invoke("Open",0.1f);
					} else {
						button_pay.GetComponent<Animator>().SetTrigger("error");//слайд
					}
				}
			}
		}
	}

	void  Open()
	{
		Application.LoadLevel("patterns_construct");
	}
}
