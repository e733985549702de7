/*
 * Shows one friend as a card with a photo, a name, a status line and a button, and acts on taps on
 * that button or on the clean control. Start schedules the photo download, looks up a VkApi for
 * the "vk" provider and draws the offline look. setOnline and SetOffline pick colors, texts and
 * compareID from the flags invite, added, addeonline, isAdded, isLocal and isFirst. Update turns a
 * quick press and release into a tap that sends a request, saves the friend to the PlayerPrefs
 * list "friendsList", or removes the friend from it and destroys the card.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;  
using System.Collections.Generic;
using System.Linq;
using System;
using System.Xml.Linq;
using com.playGenesis.VkUnityPlugin;

public class friend_card : MonoBehaviour {
	
	public SpriteRenderer UserIco;
	public TextMesh NamePlayer;
	public string id,fid;
	public Texture2D ico;
	Sprite def;
	int a;
	/// <summary>
	/// Deadline for a release to count as a tap, set on each unlocked press to Time.time + 0.15.
	/// </summary>
	float timeTap;
	static int cleanFrame = -1;	// the frame whose tap deleted a card: the card that slides into its place does not take that tap too
	public string urlToPhoto;
	public VkApi vk;
	public bool invite;
	public Color32 ccOnline, cbOnline, cbtOnline, cstOnline;
	public Color32 cstOffline, ccOffline, cbOffline;
	public GameObject button;
	public SpriteRenderer sp_button, sp_card;
	public TextMesh t_button, t_status;
	public bool online;
	public int compareID;
	public bool isFirst;
	public GameObject vklabel;
	public bool added,addeonline,isAdded,isLocal;
	public GameObject clean;
	public scroll sc;


	void Start () {
		if(UserIco != null)
			def = UserIco.sprite;
		// The random 0 to 2 second delay spreads the downloads of many cards over time instead of
		// starting them all in one frame.
		Invoke("load",UnityEngine.Random.Range(0.0f, 2.0f)); 
		if (mt.provider == "vk") {
			VkApi i = FindObjectOfType(typeof(VkApi)) as VkApi;
			if(i!=null)
				vk = i.GetComponent<VkApi>();
		}    
		if (isLocal)
			clean.SetActive (true);
		// Every card starts in the look that SetOffline picks, until setOnline is called.
		SetOffline ();
	}

	/// <summary>
	/// Applies the online colors in every case, but only non-invite cards get the online texts, the
	/// online flag and compareID 1; isFirst still forces 0.
	/// </summary>
	public void setOnline()
	{
		if(sp_button!=null)
			sp_button.color = cbOnline;
		if(sp_card!=null)
			sp_card.color = ccOnline;

		if (!invite) {
			t_status.text = loc.get ("online");
			t_status.color = cstOnline;
			t_button.text = loc.get ("play");
			online = true;
			compareID = 1;

		}
		if (isFirst) {
			compareID = 0;
		}
	}

	/// <summary>
	/// Picks one of four looks: a plain friend, an invite card, an added card not yet saved, or a
	/// saved card. The invite branch and the online added branches use online colors despite the
	/// method's name. compareID ends as 2 (plain), 3 (invite), 1 or 2 (added, online or offline),
	/// or 3 or 4 (saved, online or offline).
	/// </summary>
	public void SetOffline()
	{
		if(sp_button!=null)
		sp_button.color = cbOffline;
		
		if(sp_card!=null)
		sp_card.color = ccOffline;
		online = false;
		// Local cards in this branch show no button text.
		if (!invite&&!added) {
			compareID = 2;
			t_status.text = loc.get("offline");
			t_status.color = cstOffline;
			t_button.text = loc.get("invite");
			if (isLocal)
				t_button.text = string.Empty;
		} 
			else if (invite) {
			if(sp_button!=null)
			sp_button.color = cbOnline;
			
			if(sp_card!=null)
			sp_card.color = ccOnline;
			if(t_status!=null)
			t_status.text = string.Empty;
				compareID = 3;
			if(t_button!=null)
			t_button.text = loc.get("invite");
			if(vklabel!=null&&mt.provider=="vk")
				vklabel.SetActive(true);
			}
		else if (added && !isAdded) {
			if(addeonline)
			{
				if(sp_button!=null)
				sp_button.color = cbOnline;
				
				if(sp_card!=null)
				sp_card.color = ccOnline;
				if(t_status!=null)
				t_status.text = loc.get ("online");
				if(t_button!=null)
				t_button.text = loc.get ("add");	
				compareID = 1;
			}
			else
			{
				compareID = 2;
				if(sp_button!=null)
				sp_button.color = cbOnline;
				
				if(sp_card!=null)
				sp_card.color = ccOffline;
				if(t_status!=null)
				t_status.text = loc.get("offline");
				if(t_status!=null)
				t_status.color = cstOffline;
				if(t_button!=null)
				t_button.text = loc.get ("add");
			}
		} 
		else if (added && isAdded) {
			if(addeonline)
			{
				if(sp_button!=null)
					sp_button.color = ccOffline;
				
				if(sp_card!=null)
					sp_card.color = ccOnline;
				if(t_status!=null)
					t_status.text = loc.get ("online");
				if(t_button!=null)
					t_button.text = string.Empty;	
				compareID = 3;
			}
			else
			{
				compareID = 4;
				if(sp_button!=null)
					sp_button.color = ccOffline;
				
				if(sp_card!=null)
					sp_card.color = ccOffline;
				if(t_status!=null)
					t_status.text = loc.get("offline");
				if(t_status!=null)
					t_status.color = cstOffline;
				if(t_button!=null)
					t_button.text = string.Empty;	
			}
		}
		// isFirst overrides the compareID set by any branch above.
		if (isFirst) {
			compareID = 0;
		}


	}

	
	
	public void load()
	{
		// An empty URL skips the download, and the icon keeps the sprite it started with.
		if(urlToPhoto!=string.Empty)
			StartCoroutine(LoadSpriteUrl(urlToPhoto));

	}




	/// <summary>
	/// Waits for the download; on success the icon gets a squared copy of the image, and on error
	/// only the message is printed. The request is disposed in both cases.
	/// </summary>
	public IEnumerator LoadSpriteUrl(string url)
	{
		
		WWW www = new WWW(Uri.EscapeUriString(url));
		yield return www;
		if (www.isDone) {
			if (www.error == null) {
				UserIco.sprite = CreateSpriteFromTexture(QuadTexture(www.texture));
			} else {
				print(www.error);
			}
		}
		www.Dispose();
	}

	/// <summary>
	/// A square input is returned as it is. Otherwise a minSize by minSize block is copied from
	/// pixel (0,0), the bottom-left corner: a 200x300 image gives 200x200 made of rows 0 to 199.
	/// </summary>
	Texture2D QuadTexture(Texture2D input)
	{
		int minSize = input.width;
		if (input.width < input.height)  minSize = input.width;
		if (input.width > input.height)  minSize = input.height;
		if (input.width == input.height) return input;
		Texture2D tex = new Texture2D(minSize,minSize);
		Color[] c = input.GetPixels(0,0,minSize,minSize);
		tex.SetPixels(c);
		tex.Apply();
	
		return tex;
		
	}
	/// <summary>
	/// Returns null for a null texture. Pixels per unit is the mean of width and height, so a
	/// 200x200 texture gives 200 and a sprite one world unit wide.
	/// </summary>
	public Sprite CreateSpriteFromTexture(Texture2D tex)
	{
		Sprite s = null;
		if (tex != null)
		{
			int w = tex.width;
			int h = tex.height;
			s = Sprite.Create(tex, new Rect(0,0,w,h), new Vector2(0.5f, 0.5f),(w+h)/2f);
			s.name = "AutoSprite";
		}
		return s;
	}


	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0)&&!mt.clickLock) {
			timeTap = Time.time + 0.15f;
		}
		// Example: a press at 10.00 sets 10.15, so a release at 10.10 is a tap and a release at
		// 10.20 is not.
		if (Input.GetMouseButtonUp (0) && Time.time < timeTap) {
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
			//we touched a card 
			if (hit.collider != null) {
				if (hit.collider.gameObject == button) {
					button.GetComponent<Animator>().SetTrigger("push");
					if (invite) {
						if (vk != null && mt.provider == "vk") {
							// The list is stored comma-separated with a trailing comma. Empty
							// pieces are dropped and fid is added only once: "12,34," plus 56
							// becomes "12,34,56,".
							string[] arr = PlayerPrefs.GetString ("ivite_friends").Split (',');
							List<string> vfriends = new List<string> ();
							foreach (string v in arr) {
								if (v != string.Empty) {
									vfriends.Add (v);
								}
							}
							bool add = true;
							foreach (string d in vfriends) {
								if (d == fid) {
									add = false;
								}
							}
							if (add) {
								vfriends.Add (fid);
							}
							string fstring = string.Empty;
							foreach (string d in vfriends) {
								fstring += d + ",";
							}
							PlayerPrefs.SetString ("ivite_friends", fstring);
							string req = "apps.sendRequest?user_id=" + fid + "&text=Привет мир&type=invite&name=" + fid + "&key=_minihockey&test_mode=1";
							// The response is logged by Invite.
							vk.Call (req, Invite, null);
						}
						if (mt.provider == "fb") {
							FB.AppRequest (
				  			"Play with me", new string[] { fid }, null, null, null, "", "Hello Man", AppRequestCallBack
							);
						}				
					} else {
						if (!added) {
							// int.Parse throws unless fid is an integer string.
							if (online)
								fox.SendInvite (int.Parse (fid));
							if (!online && !isLocal) {
								if (mt.provider == "fb") {
									FB.AppRequest (
					  				"Play with me", new string[] { fid }, null, null, null, "", "Mini Hockey", AppRequestCallBack
									);
								}

								if (vk != null && mt.provider == "vk") {
									string req = "apps.sendRequest?user_id=" + fid + "&text=Привет мир&type=request&name=" + fid + "&key=_minihockey";
									vk.Call (req, Invite, null);
									
								}
							}
						} else {
							if (!isAdded) {
							
								// Splitting an empty string gives one empty entry; empty entries
								// are dropped when the list is rebuilt below.
								List<string> fls = PlayerPrefs.GetString ("friendsList").Split (',').OfType<string> ().ToList ();
								bool add = true;
								foreach (string e in fls) {
									if (e == id) {
										add = false;
									}
								}
								if (add) {
									fls.Add (id);
		
									string picturestring = "noData";
										
									// Encodes the texture of the current icon, which is the
									// downloaded photo once it has loaded.
									picturestring = streaming.ConvertByteDataToString (UserIco.sprite.texture.EncodeToPNG ());
									PlayerPrefs.SetString ("friendphoto-" + id, picturestring);
									PlayerPrefs.SetString ("friendname-" + id, NamePlayer.text);
								}

								// Joining with spaces, trimming and then replacing spaces gives a
								// list with no empty ids and no outer commas: "", "5", "7" becomes
								// "5,7".
								string fstring = string.Empty;
								foreach (string v in fls) {
									if (v != string.Empty) {
										fstring += v + ' ';
									}
								}
								fstring = fstring.Trim ();
								fstring = fstring.Replace (" ", ",");
								PlayerPrefs.SetString ("friendsList", fstring);
								isAdded = true;

								// With isAdded set, this redraws the card in the saved look.
								SetOffline ();
							}
						}
					}
				}
				if (hit.collider.gameObject == clean&&isLocal&&cleanFrame!=Time.frameCount) {
					cleanFrame = Time.frameCount;
					string fstring = PlayerPrefs.GetString ("friendsList");
					// Wrapping the list in commas lets the first and last ids match as whole
					// entries: removing 5 from "3,5,7" gives ",3,7," and then "3,7".
					fstring = ("," + fstring + ",").Replace ("," + id + ",", ",");
					fstring = fstring.Trim (',');
					PlayerPrefs.SetString ("friendsList", fstring);
					PlayerPrefs.DeleteKey ("friendphoto-" + id);
					isAdded = false;
					SetOffline ();
					// Destroy only takes effect at the end of the frame, so detaching first keeps
					// the card out of its parent's children while sc.Remove runs.
					transform.parent = null;
					sc.Remove ();
					Destroy(gameObject);
				}
			
			
			}
		}
		a++;
	}
	


	void AppRequestCallBack(FBResult res)
	{
		if (res.Error == null) {
			print ("FB Invite:" + res.Text);
		} else {
			print ("FB Invite Error" + res.Error);
		}
	}
	
	void Invite(VkResponseRaw arg1, object[] arg2)
	{
		// A non-null ei carries the error, and its message is printed after the raw text.
		if (arg1.ei == null)
			print(arg1.text);
		else
		{
			print(arg1.text);
			print(arg1.ei.error_msg);
		}
	}
	
}
