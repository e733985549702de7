/*
 * Makes a menu button start a game mode. A tap on the button, when the player's money covers money
 * or isFree is set, stores variant, goals and the bid, plays the click sound and, after
 * invokeTime, calls the method named after the mode. That method calls fox.LeaveRoom, stores the
 * mode and loads scene, except friend, which opens the GooglePlayRTM invitation box. Each frame
 * the script also shows or hides locked and button according to the online requirement, minLevel
 * and isDebug.
 */
using UnityEngine;

public class gameModes : MonoBehaviour {
	public enum emodes{none,blitz,champ,friend,ai,twoplayers}
	public emodes modes;
	public string scene;
	public AudioClip click;
	public bool isLongTap;
	Camera cam;
	public float invokeTime = 0.35f;
	public float tapTime;
	bool select;
	public int goals;
	public int money;
	public int variant;
	public int minLevel;
	Animator anim;
	public GameObject button;
	public GameObject locked;
	public TextMesh info;
	public bool isDebug;
	public bool isOnline;
	public bool isRoomMode;
	public bool isFree;
	// Use this for initialization
	void Start () {
		if (button != null)
			anim = button.GetComponent<Animator> ();
		// The offset is added once, at start, so Layerlevel later gets the sum.
		variant += mt.debug_variant;
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)&&!mt.clickLock)
		{
			tapTime = Time.time+0.2f;
			select = true;

		}
		if(Input.GetMouseButtonUp(0))
		{
			select = false;
		}

		
		// Taps are handled only when the mode does not need online, when mt.online is set, or in
		// debug; otherwise locked is shown.
		if ((mt.online && isOnline) || !isOnline||isDebug) {
			
			// A quick release within 0.2 s counts as a tap; with isLongTap any press counts at
			// once, and that path does not check mt.clickLock.
			if ((Input.GetMouseButtonUp (0) && !mt.clickLock && Time.time < tapTime) || (Input.GetMouseButtonDown (0) && isLongTap)) {
				cam = Camera.main;
				RaycastHit2D h = Physics2D.Raycast (cam.ScreenToWorldPoint (Input.mousePosition), Vector3.forward);			
				if (h.collider != null) {
					if (h.collider.gameObject == button) {
						if (mt.money >= money || isFree) {
						
							if (anim != null)
								anim.SetTrigger ("push");						
							// NoLock clears the lock after 0.2 s, so with the default invokeTime
							// of 0.35 the lock is off again before the mode method runs.
							Invoke ("NoLock", 0.2f);
							mt.Layerlevel = variant;
							mt.maxGoals = goals;
							mt.bid = money;
							gstat_manager.SetRoomBid (mt.bid);
							gstat_manager.SetGameMode (modes);
							if (click != null)
								AudioSource.PlayClipAtPoint (click,Vector3.zero,0.3f);
							// Invoke finds the method by its name, so each string must match a
							// method below.
							if (modes == emodes.blitz) {
								Invoke ("match", invokeTime);
								mt.clickLock = true;
							}
                            if (modes == emodes.champ)
                            {
                                Invoke("champ", invokeTime);
                                mt.clickLock = true;
                            }
                            if (modes == emodes.friend)
                            {
                                Invoke("friend", invokeTime);        
                                mt.clickLock = true;
                            }
                            if (modes == emodes.ai)
                            {
                                Invoke("ai", invokeTime);
                                mt.clickLock = true;
                            }
                            if (modes == emodes.twoplayers)
                            {
                                Invoke("twoplayers", invokeTime);
                                mt.clickLock = true;
                            }
							
						}
	
					}
				}
				select = false;	
                
			}
		} else {
			if(locked!=null&&!locked.activeSelf)
				locked.SetActive(true);
		}
		if (!isDebug) {
			// Below minLevel the button is hidden and info shows the level that is needed.
			if (mt.user1.level < minLevel) {
				if(button!=null&&button.activeSelf)
					button.SetActive (false);
				if (info != null)
					info.text = minLevel.ToString ();
			} else {
				if(locked!=null&&locked.activeSelf)
					locked.SetActive(false);
			}
		} else {
			if(locked!=null&&locked.activeSelf)
				locked.SetActive(false);
		}
		
		// Room modes that need online show locked while offline.
		if(isRoomMode && isOnline && !mt.online &&locked!=null&&!locked.activeSelf)
		{
			locked.SetActive(true);
		}
	}
	
	void NoLock()
	{
		mt.clickLock = false;
	}
	
	void match()
	{
		mt.clickLock = false;
		fox.LeaveRoom ();
		mt.mode = modes;
		Application.LoadLevel (scene);
	}
	
	void champ()
	{
        mt.clickLock = false;
		fox.LeaveRoom ();
		mt.mode = modes;
		Application.LoadLevel (scene);
        mt.clickLock = false;
		
	}
	
    /// <summary>
    /// Loads no scene; the mode is stored before the invitation box opens.
    /// </summary>
    void friend()
    {
		mt.clickLock = false;
		fox.LeaveRoom ();
		mt.mode = modes;
		SA_Singleton<GooglePlayRTM>.instance.OpenInvitationBoxUI(1, 1);
    }
	
	void ai()
	{
		mt.clickLock = false;
		fox.LeaveRoom ();
		mt.mode = modes;
		Application.LoadLevel (scene);
	}

	void twoplayers()
	{
		mt.clickLock = false;
		fox.LeaveRoom ();
		mt.mode = modes;
		Application.LoadLevel (scene);
	}
}
