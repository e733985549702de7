/*
 * Handles clicks on a player info panel. Tapping either player's avatar opens the panel with that
 * player's stats, the close button hides it, and the add-friend button stores the opponent in a
 * comma-separated friend list in PlayerPrefs. isShow stops a second avatar tap from replacing a
 * panel that is already open.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class info_player : MonoBehaviour {

	public GameObject button;
	public GameObject player1;
	public GameObject player2;
	Animator anim;
	public bool isShow;

	public SpriteRenderer icoPlayer;
	public TextMesh namePlayer;
	public TextMesh level;
	public TextMesh wins;
	public TextMesh fwins;
	public TextMesh goals;
	public TextMesh gamecounts;

	public string id_friend;

	public GameObject but_addFriend;
	public TextMesh but_addFriend_text;
	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetMouseButtonDown(0) && !mt.clickLock){
			// RaycastAll returns every collider under the pointer, so one press can hit several of
			// the objects checked below.
			RaycastHit2D[] hit2D =Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector3.forward);

			foreach(RaycastHit2D hit in hit2D){
				if(hit.collider!=null){
					
					if(hit.collider.gameObject == button){

						button.GetComponent<Animator>().SetTrigger("push");
						isShow = false;
						anim.SetTrigger("out");
					}
					
					if(hit.collider.gameObject == player1 && !isShow){						
						isShow = true;
						anim.SetTrigger("player1");
						Set(mt.eplayer.player1);
					}
					
					if(hit.collider.gameObject == player2 && !isShow){					
						isShow = true;
						anim.SetTrigger("player2");
						Set(mt.eplayer.player2);
					}

					if(hit.collider.gameObject == but_addFriend){

					
						// An empty stored list splits into one empty entry, which the rebuild
						// below drops.
						List<string> lstr = PlayerPrefs.GetString("friendsList").Split(',').OfType<string>().ToList();
						bool isData = true;
						foreach(string fr in lstr){
							if(fr==id_friend){
								isData = false;
							}
						}

						// The photo and name are saved under keys built from the friend's id; a
						// missing icon is stored as "noData".
						if(isData){
							but_addFriend.GetComponent<Animator>().SetTrigger("push");
							but_addFriend_text.text = loc.get("addedf");
							lstr.Add(id_friend);

							string data = "noData";
							if(mt.user2.ico!=null){
							data = streaming.ConvertByteDataToString( mt.user2.ico.texture.EncodeToPNG() );
							}

							PlayerPrefs.SetString("friendphoto-"+id_friend,data);
							PlayerPrefs.SetString("friendname-"+id_friend,mt.user2.name);
						}

						// The list is rewritten on every press, joining non-empty ids with spaces
						// and then turning spaces into commas; an empty entry plus "abc" gives
						// "abc".
						string nlstr = string.Empty;
						foreach(string s in lstr){
							if(s!=string.Empty){
								nlstr = nlstr+s+' ';
							}
						}
						nlstr = nlstr.Trim().Replace(" ",",");
						PlayerPrefs.SetString("friendsList",nlstr);
					}
				}
			}
		}
	}

	/// <summary>
	/// Fills the panel from mt.user1 or mt.user2; the add-friend button stays hidden for player1,
	/// for the bot and for ids already in the friend list.
	/// </summary>
	void Set(mt.eplayer player ){
		if(player == mt.eplayer.player1){
			namePlayer.text = mt.user1.name;
			if(mt.user1.ico!=null){
				icoPlayer.sprite = mt.user1.ico;
			}
			
			level.text = mt.user1.level.ToString();
			wins.text = mt.user1.wins.ToString();
			fwins.text = mt.user1.fwins.ToString();
			gamecounts.text = mt.user1.countgames.ToString();
			goals.text = mt.user1.goals.ToString();
			but_addFriend.SetActive(false);
		}

		if(player == mt.eplayer.player2){

			namePlayer.text = mt.user2.name;
			if(mt.user2.ico!=null){
				icoPlayer.sprite = mt.user2.ico;
			}
			level.text = mt.user2.level.ToString();
			wins.text = mt.user2.wins.ToString();
			fwins.text = mt.user2.fwins.ToString();
			gamecounts.text = mt.user2.countgames.ToString();
			goals.text = mt.user2.goals.ToString();
			id_friend = mt.user2.id;

			but_addFriend.SetActive(true);
			but_addFriend_text.text = loc.get("addfriend");

			if(id_friend == "bot"){
				but_addFriend.SetActive(false);
			}

			List<string> lstr = PlayerPrefs.GetString("friendsList").Split(',').ToList();
			foreach(string newid in lstr){
				if(id_friend == newid){
					but_addFriend.SetActive(false);
				}
			}
		}
		
	}
}
