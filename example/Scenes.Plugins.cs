// The plug-ins' objects in the scenes: money panel with the rewarded video, exit and the cross-promotion panel,
// rate-me, Everyplay, the Google+ button, analytics, the Facebook friends screen and the end screen's Facebook post.
using UnityEngine;
using ChartboostSDK;
using com.playGenesis.VkUnityPlugin;

public static partial class Scenes {

	/// <summary>
	/// Button centres in world units; each Btn box is 1.6 x 0.8, so RewardButton, for example,
	/// takes taps in x 4.2..5.8, y 4.0..4.8.
	/// </summary>
	public static readonly Vector2 RewardButton = new Vector2 (5, 4.4f), ExitButton = new Vector2 (7.3f, 4.4f), RateButton = new Vector2 (5, -3),
		FbFriendsButton = new Vector2 (0, -3), FbInviteButton = new Vector2 (0, -3.5f), MoreGamesButton = new Vector2 (0, -4.4f);
	public const string Market = "market://details?id=com.sylazo.minihockey";

	static partial void Register_Plugins () {
		Host.RegisterScene ("fbfriends", FbFriends);
		Host.Prefab ("fbcard", go => {
			friend_card c = go.AddComponent<friend_card> ();
			Transform t = go.transform;
			c.UserIco = Spr ("fbcard_ico", 0, 1.8f, t);
			c.NamePlayer = Text ("fbcard_name", 0, 1, "", t);
			c.t_status = Text ("fbcard_status", 0, 0.3f, "", t);
			c.button = Btn ("fbcard_button", 0, -0.8f, t);
			c.t_button = Text ("fbcard_button_text", 0, -0.8f, "", c.button.transform);
		});
	}

	// the persistent ones: analytics for gstat_manager, the VK plug-in, the Google+ button
	static partial void Logo_Plugins () {
		// Relies on Logo creating gstat_manager before it calls this hook.
		gstat_manager g = GameObject.Find ("gstat_manager").GetComponent<gstat_manager> ();
		g.gas = g.gameObject.AddComponent<CGoogleAnalytics> ();
		// DontDestroyOnLoad keeps these objects through the switch to main_menu at the end of
		// Logo.
		Object.DontDestroyOnLoad (Obj ("vk", 0, 0).AddComponent<VkApi> ().gameObject);
		buttongplus p = Obj ("gplus", 0, 0).AddComponent<buttongplus> ();
		Object.DontDestroyOnLoad (p.gameObject);
		p.PlusUrl = "https://play.google.com/store/apps/details?id=com.sylazo.minihockey";
		p.pos = new Vector2 (60, 60);
	}

	static partial void MainMenu_Plugins () {
		// Built only when no valratia is found, so entering the menu again adds no second panel.
		if (Object.FindObjectOfType<valratia> () == null) PromoPanel ();	// first: its Update runs before the exit button's
		money_panel m = Obj ("money_panel", 3, 4.4f).AddComponent<money_panel> ();
		m.text = Text ("money_panel_text", 3, 4.4f, "", m.transform);
		m.rewardButton = Btn ("reward_video", RewardButton.x, RewardButton.y, m.transform);
		Text ("reward_video_text", RewardButton.x, RewardButton.y, "+coins (video)", m.rewardButton.transform);
		Button<exit_but> ("exit", ExitButton.x, ExitButton.y, "exit");
		Button<rateme> ("rateme", RateButton.x, RateButton.y, "rate me").url = Market;
		Button<open_url> ("more_games", MoreGamesButton.x, MoreGamesButton.y, "more games").url = "http://www.studio.example/android.html";
		Button<button> ("fb_friends", FbFriendsButton.x, FbFriendsButton.y, "facebook").scene = "fbfriends";
		Obj ("everyplay", 0, 0).AddComponent<everi> ();
	}

	// the cross-promotion panel with its camera, parked at 1000,1000 until caltaza shows it
	static void PromoPanel () {
		// Parked far outside the main camera's view (x -8.3..8.3, y -5..5), so only the panel's
		// own camera shows it; its parts sit a few units around 1000,1000.
		GameObject p = Obj ("valratia", 1000, 1000);
		valratia v = p.AddComponent<valratia> ();
		v.advgame = null;	// not serialized by Unity (advgames is not [Serializable]): no config until it is loaded
		Camera cam = p.AddComponent<Camera> ();	// the panel's own, on while caltaza shows it
		cam.orthographicSize = 5;
		cam.enabled = false;
		Transform t = p.transform;
		v.Port = Obj ("promo_port", 1000, 1000, t);
		v.Lands = Obj ("promo_lands", 1000, 1000, t);
		Spr ("sp_all", 998, 1003, t); Spr ("sp_new", 1000, 1003, t); Spr ("sp_top", 1002, 1003, t);
		Spr ("iconGame", 1000, 1002, t);
		Spr ("obv_play", 1001.5f, 1000, t).gameObject.AddComponent<BoxCollider2D> ().size = new Vector2 (1.6f, 0.8f);	// between the menu's buttons
		Spr ("obv_fb", 997, 997, t).gameObject.AddComponent<BoxCollider2D> ();
		Spr ("obv_caltaza", 1003, 997, t).gameObject.AddComponent<BoxCollider2D> ();
		v.Your_ico = Blank ();
		v.exit_ico = Blank ();
		v.ga = p.AddComponent<CGoogleAnalytics> ();
		v.adv_sp = Host.Prefab (null, go => { go.AddComponent<SpriteRenderer> (); go.AddComponent<BoxCollider2D> (); });
		v.adv_big_sp = Host.Prefab (null, go => { go.AddComponent<SpriteRenderer> (); go.AddComponent<BoxCollider2D> (); });
	}

	// the end screen's Facebook post
	static partial void Game_Plugins (main m) {
		// but_facebook exists because Game builds the end screen before calling this hook.
		m.EndLevel.but_facebook.AddComponent<fbpost> ();
	}

	// "fbfriends": the Facebook player's friends as cards, after the invite card
	static void FbFriends () {
		Camera ();
		scroll sc = Obj ("fb_scroll", 0, 0).AddComponent<scroll> ();
		sc.width = 3.2f;
		sc.sordByFriend = true;
		sc.Init = true;
		// Spans the camera's full width, x -8.3..8.3, and y -2..2.5.
		sc.tapZone = new Rect (-8.3f, -2, 16.6f, 4.5f);
		GameObject inv = Obj ("fb_invite", 0, 0);
		friend_card c = inv.AddComponent<friend_card> ();
		c.invite = c.isFirst = true;
		c.NamePlayer = Text ("fb_invite_name", 0, 1, "Facebook", inv.transform);
		fbfriends f = inv.AddComponent<fbfriends> ();
		f.sc = sc;
		// The "fbcard" prefab registered in Register_Plugins.
		f.fcard = (GameObject) Resources.Load ("fbcard");
		f.but = Btn ("fb_invite_button", FbInviteButton.x, FbInviteButton.y);
		c.t_button = Text ("fb_invite_text", FbInviteButton.x, FbInviteButton.y, "", f.but.transform);
		f.reff = Anim ("fb_loading", inv.transform);
		Button<but_return> ("back", BackButton.x, BackButton.y, "<");
	}

	// the outside services' side for the example's input (Google's push, the Android dialog, the ad network, Facebook):
	// invite NAME | accept NAME | dialog yes|no | plus | video REWARD | facebook ID NAME | fbpick ID
	public static bool PluginCommand (string[] a) {
		switch (a[0]) {
		// Invite and accept differ only in the flag; the invitation id is built from the frame
		// count.
		case "invite": case "accept": GooglePlayInvitationManager.Deliver ("inv" + Time.frameCount, a[1], a[0] == "accept"); return true;
		// With no dialog shown, the answer is dropped, but the command still counts as handled.
		case "dialog": if (AndroidDialog.last != null) AndroidDialog.Answer (a[1] == "yes"); return true;
		case "plus": if (AN_PlusButton.last != null) AN_PlusButton.last.Press (); return true;
		// A non-number raises FormatException, which Command reports as a bad command.
		case "video": Chartboost.rewardedVideo = int.Parse (a[1]); return true;
		// The name is every word after the ID, joined with single spaces; "facebook ID" alone
		// gives an empty name.
		case "facebook": mt.provider = "fb"; SPFacebook.instance.friendsList.Add (new FacebookUserInfo (a[1], string.Join (" ", a, 2, a.Length - 2))); return true;
		case "fbpick": SPFacebook.instance.inviteRecipients.Add (a[1]); return true;
		}
		// false lets Command print the help line.
		return false;
	}
}
