/*
 * Main menu controls for sound, language and login. Start loads the sound setting and applies it,
 * sets the language and gives a new player a first-run bonus. Update keeps the login button in
 * step with mt.online and handles taps on the three controls, saving sound and language choices
 * through mt and PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class settingsMainMenu : MonoBehaviour {


	public GameObject sound;
	public Sprite sound_on;
	public Sprite sound_off;
	
	public GameObject lang;
	public TextMesh tlang;
	
	/// <summary>
	/// Flag sprites for the eight supported languages, chosen by LoadLang.
	/// </summary>
	public Sprite rus;
	public Sprite eng;
	public Sprite che;
	public Sprite germ;
	public Sprite ispan;
	public Sprite port;
	public Sprite slovak;
	public Sprite ukr;



	public GameObject login;
	/// <summary>
	/// Login button tints for the logged-in and logged-out states.
	/// </summary>
	public Color32 c_online;
	public Color32 c_offline;
	public TextMesh tlogin;



	void Start () {
		// Loads the stored setting before the sprite and volume below are chosen from mt.sound.
		mt.LoadSoundSetting();

		if (mt.sound)
		{
			sound.GetComponent<SpriteRenderer>().sprite = sound_on;
			AudioListener.volume = 1f;
		}
		
		if (!mt.sound)
		{
			sound.GetComponent<SpriteRenderer>().sprite = sound_off;
			AudioListener.volume = 0f;
		}
		
		LoadLang();

		// The firstgame flag is missing only on a new install, so the 1000 coins and the default
		// skin, base and pattern are granted once.
		if (PlayerPrefs.GetInt("firstgame") == 0)
		{
			PlayerPrefs.SetInt("firstgame", 1);
			mt.AddMoney(1000);
			PlayerPrefs.SetString("type_skin", manager_skin.etype.easy.ToString());
			PlayerPrefs.SetInt("num_skin", 0);
			PlayerPrefs.SetInt("num_base", 0);
			PlayerPrefs.SetString("active_pattern", "easy0");
		}

		// The login control is hidden entirely while mt.isFacebook is set.
		if (mt.isFacebook)
		{
			login.SetActive(false);
			tlogin.gameObject.SetActive(false);
		}
	}

	void Update () {
		// Retints and relabels the login button whenever mt.online changes, comparing the label
		// text so the values aren't reassigned every frame.
		if (mt.online && tlogin.text != loc.get("online"))
		{
			login.GetComponent<SpriteRenderer>().color = c_online;
			tlogin.text = loc.get("logout");
		}
		else if (!mt.online && tlogin.text != loc.get("login"))
		{
			login.GetComponent<SpriteRenderer>().color = c_offline;
			tlogin.text = loc.get("login");
		}

		if (Input.GetMouseButtonDown(0) && !mt.clickLock)
		{
			RaycastHit2D cast = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
			
			if (cast.collider != null)
			{
				// Both login branches reload the logo scene and are skipped while mt.old_version
				// is set. Logging out also clears the online flags and the stored autologin value
				// first.
				if (cast.collider.gameObject == login && !mt.online && !mt.old_version)
				{
					Application.LoadLevel("logo");
				}

				if (cast.collider.gameObject == login && mt.online && !mt.old_version)
				{
					mt.online = false;
					fox.isLogin = false;
					PlayerPrefs.SetString("autologin", string.Empty);
					Application.LoadLevel("logo");
				}

				if (cast.collider.gameObject == sound)
				{
					// One tap flips both mt.sound and mt.music, then the icon and AudioListener
					// volume follow mt.sound and the pair is saved.
					if (mt.sound)
					{
						mt.sound = false;
					} else {
						mt.sound = true;
					}
					
					if (mt.music)
					{
						mt.music = false;
					} else {
						mt.music = true;
					}
					
					if (mt.sound)
					{
						sound.GetComponent<SpriteRenderer>().sprite = sound_on;
						AudioListener.volume = 1f;
					}
					
					if (!mt.sound)
					{
						sound.GetComponent<SpriteRenderer>().sprite = sound_off;
						AudioListener.volume = 0f;
					}

					mt.SaveSoundSetting();
				}

				if (cast.collider.gameObject == lang)
				{
					// Steps to the next language in a fixed cycle: Rus, Eng, Cze, Ger, Spa, Ukr,
					// Port, Slovak, and back to Rus. For example, from English the code Cze is
					// stored, and LoadLang then applies Czech. LoadLang always leaves
					// loc.default_language on one of these eight, so one branch always matches.
					if (loc.default_language == SystemLanguage.Russian)
					{
						PlayerPrefs.SetString("lang","Eng");
					} else if (loc.default_language == SystemLanguage.English)
					{
						PlayerPrefs.SetString("lang","Cze");
					} else if (loc.default_language == SystemLanguage.Czech)
					{
						PlayerPrefs.SetString("lang","Ger");
					} else if (loc.default_language == SystemLanguage.German)
					{
						PlayerPrefs.SetString("lang","Spa");
					} else if (loc.default_language == SystemLanguage.Spanish)
					{
						PlayerPrefs.SetString("lang","Ukr");
					} else if (loc.default_language == SystemLanguage.Ukrainian)
					{
						PlayerPrefs.SetString("lang","Port");
					} else if (loc.default_language == SystemLanguage.Portuguese)
					{
						PlayerPrefs.SetString("lang","Slovak");
					} else if (loc.default_language == SystemLanguage.Slovak)
					{
						PlayerPrefs.SetString("lang","Rus");
					}

					LoadLang();
					print(loc.default_language);
				}
			}
		}
	}

	/// <summary>
	/// Applies the flag, label and loc.default_language from the stored lang code. Without a stored
	/// code it uses the device language, and any unsupported language, or any unknown code, falls
	/// back to English. The label is not always the stored code: Port shows Prt and Slovak shows
	/// Slk.
	/// </summary>
	void LoadLang()
	{
		SpriteRenderer flagImage = lang.GetComponent<SpriteRenderer>();
		
		if (PlayerPrefs.GetString("lang") == string.Empty)
		{
			// Nothing is written to PlayerPrefs here, so the device language is followed until the
			// player picks one.
			switch(Application.systemLanguage)
			{
			case SystemLanguage.Russian:
				flagImage.sprite = rus;
				tlang.text = "Rus";
				loc.default_language = SystemLanguage.Russian;
				break;
				
			case SystemLanguage.English:
				flagImage.sprite = eng;
				tlang.text = "Eng";
				loc.default_language = SystemLanguage.English;
				break;
				
			case SystemLanguage.Czech:
				flagImage.sprite = che;
				tlang.text = "Cze";
				loc.default_language = SystemLanguage.Czech;
				break;
				
			case SystemLanguage.German:
				flagImage.sprite = germ;
				tlang.text = "Ger";
				loc.default_language = SystemLanguage.German;
				break;
				
			case SystemLanguage.Spanish:
				flagImage.sprite = ispan;
				tlang.text = "Spa";
				loc.default_language = SystemLanguage.Spanish;
				break;
				
			case SystemLanguage.Ukrainian:
				flagImage.sprite = ukr;
				tlang.text = "Ukr";
				loc.default_language = SystemLanguage.Ukrainian;
				break;

			case SystemLanguage.Portuguese:
				flagImage.sprite = port;
				tlang.text = "Port";
				loc.default_language = SystemLanguage.Portuguese;
				break;

			case SystemLanguage.Slovak:
				flagImage.sprite = slovak;
				tlang.text = "Slovak";
				loc.default_language = SystemLanguage.Slovak;
				break;
				
			default:
				flagImage.sprite = eng;
				tlang.text = "Eng";
				loc.default_language = SystemLanguage.English;
				break;
			}
		} else {
			string sub_lang = PlayerPrefs.GetString("lang");
			
			switch(sub_lang)
			{
			case "Rus":
				flagImage.sprite = rus;
				tlang.text = "Rus";
				loc.default_language = SystemLanguage.Russian;
				break;
				
			case "Eng":
				flagImage.sprite = eng;
				tlang.text = "Eng";
				loc.default_language = SystemLanguage.English;
				break;
				
			case "Cze":
				flagImage.sprite = che;
				tlang.text = "Cze";
				loc.default_language = SystemLanguage.Czech;
				break;
				
			case "Ger":
				flagImage.sprite = germ;
				tlang.text = "Ger";
				loc.default_language = SystemLanguage.German;
				break;
				
			case "Spa":
				flagImage.sprite = ispan;
				tlang.text = "Spa";
				loc.default_language = SystemLanguage.Spanish;
				break;
				
			case "Ukr":
				flagImage.sprite = ukr;
				tlang.text = "ukr";
				loc.default_language = SystemLanguage.Ukrainian;
				break;
				
			case "Port":
				flagImage.sprite = port;
				tlang.text = "Prt";
				loc.default_language = SystemLanguage.Portuguese;
				break;
				
			case "Slovak":
				flagImage.sprite = slovak;
				tlang.text = "Slk";
				loc.default_language = SystemLanguage.Slovak;
				break;
				
			default:
				flagImage.sprite = eng;
				tlang.text = "Eng";
				loc.default_language = SystemLanguage.English;
				break;
			}
		}
	}

}
