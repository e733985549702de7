/*
 * Builds the friends menu from data saved in PlayerPrefs: it splits a comma-separated id list,
 * creates one card per id with the stored name and photo, and parents each card under the scroll.
 * It then asks fox for the online state of those ids. SetOnline handles the reply by matching
 * cards to fox.UserList. It subscribes right before the request and unsubscribes when the reply
 * comes or when this object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;  
using System.Collections.Generic;
using System.Linq;
using System;
using com.playGenesis.VkUnityPlugin;

public class friend_list : MonoBehaviour {
	public scroll sc;
	public GameObject fcard;
	public Animator reff;
	// Use this for initialization
	void Awake () {

	}

	void Start () {
		sc.sordByFriend = true;


		List<string> fls = PlayerPrefs.GetString ("friendsList").Split (',').OfType<string> ().ToList ();
		// Only a stored list longer than two characters creates cards. A shorter string, including
		// an empty one, skips straight to enabling the scroll.
		if (PlayerPrefs.GetString ("friendsList").Length > 2) {
			reff.SetTrigger ("on");
			string[] localids = new string[fls.Count];
			int i = 0;
				
			foreach (string e in fls) {
			
				friend_card tcard = ((GameObject)Instantiate (fcard, Vector3.zero, new Quaternion ())).GetComponent<friend_card> ();
				tcard.id = e;
				tcard.NamePlayer.text = PlayerPrefs.GetString ("friendname-"+tcard.id);

				string picturestring = PlayerPrefs.GetString ("friendphoto-"+tcard.id);
				// "noData" means no photo was saved, so the card keeps its default sprite.
				if (picturestring != "noData") {
					Texture2D tex = new Texture2D (1, 1);
					tex.LoadImage (streaming.ConvertStringToByteData (picturestring));
					tcard.UserIco.sprite = tcard.CreateSpriteFromTexture (tex);
				}

			
				// Until SetOnline replaces it with the server id, fid holds the same value as id.
				tcard.fid = e;
				tcard.isLocal = true;
				tcard.sc = sc;
				localids [i] = tcard.id;
				i++;
				tcard.transform.parent = sc.transform;
			}

			GetOnline (localids);
		}
		sc.enabled = true;
		sc.OnEnable ();
	}

	void GetOnline(string[] users)
	{
		mt.fox.OnGetUsersOnline += SetOnline;
		fox.GetUsersOnline (users);
	}

	void SetOnline()
	{
		reff.SetTrigger ("off");
		mt.fox.OnGetUsersOnline -= SetOnline;
		foreach(Transform tcard in sc.gameObject.transform)
		{
			friend_card fc = tcard.GetComponent<friend_card>();
			foreach(fox.Users u in fox.UserList){
				// A card is matched when its id equals the user's Name. Cards with no match keep
				// their local state.
				if(fc.id == u.Name){
					fc.fid = u.id.ToString();
					if(u.online)
					{
						fc.setOnline();
					}else{
						fc.SetOffline();
					}
				}
			}
		}
		// Calls OnEnable again so the scroll sees the updated online states.
		sc.OnEnable ();
	}

	void OnDestroy()
	{
		if(mt.fox!=null)
		mt.fox.OnGetUsersOnline -= SetOnline;
	}
	// Update is called once per frame
	void Update () {

	}
}
