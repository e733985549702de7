// The online part of the scenes: the game server client (fox) among the persistent start-up objects, the friends
// screens (saved friends with who is online, the search on the server), and where the update host is.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {

	public static readonly Vector2 FriendsButton = new Vector2 (-2.5f, -3), FindFriendsButton = new Vector2 (5, -3.5f), SearchButton = new Vector2 (5, 3.5f);

	static partial void Register_Online () {
		// the update host that connection.cs asks for the server address and the version (MINIHOCKEY_HOSTS may say otherwise)
		if (!Host.HostMap.ContainsKey ("updates.example")) Host.HostMap["updates.example"] = "127.0.0.1:8093";
		Host.RegisterScene ("friends", Friends);
		Host.RegisterScene ("find_friends", FindFriends);
		Host.Prefab ("friend_card", go => {
			friend_card c = go.AddComponent<friend_card> ();
			Transform t = go.transform;
			c.sp_card = go.AddComponent<SpriteRenderer> ();
			c.UserIco = Spr ("card_ico", 0, 1.8f, t);
			c.NamePlayer = Text ("card_name", 0, 1, "", t);
			c.t_status = Text ("card_status", 0, 0.3f, "", t);
			c.button = Btn ("card_button", 0, -0.8f, t);
			c.sp_button = c.button.AddComponent<SpriteRenderer> ();
			c.t_button = Text ("card_button_text", 0, -0.8f, "", c.button.transform);
			c.clean = Btn ("card_delete", 0, -1.8f, t);
			Text ("card_delete_text", 0, -1.8f, "delete", c.clean.transform);
			c.clean.SetActive (false);
		});
	}

	static partial void Logo_Online () {
		Obj ("fox", 0, 0).AddComponent<fox> ();
	}

	static partial void MainMenu_Online () {
		Button<button> ("friends", FriendsButton.x, FriendsButton.y, "friends").scene = "friends";
	}

	static scroll CardScroll (string name) {
		scroll sc = Obj (name, 0, 0).AddComponent<scroll> ();
		sc.width = 3.2f;
		sc.Init = sc.isDisabShow = true;
		sc.tapZone = new Rect (-8.3f, -2.5f, 16.6f, 5);
		return sc;
	}

	// "friends": the saved friends, online ones first with a button to challenge them
	static void Friends () {
		Camera ();
		friend_list f = Obj ("friend_list", 0, 0).AddComponent<friend_list> ();
		f.sc = CardScroll ("friends_scroll");
		f.fcard = (GameObject) Resources.Load ("friend_card");
		f.reff = f.gameObject.AddComponent<Animator> ();
		Button<button> ("find_friends", FindFriendsButton.x, FindFriendsButton.y, "find").scene = "find_friends";
		Button<but_return> ("back", BackButton.x, BackButton.y, "<");
	}

	// "find_friends": the server's users whose names hold the typed text
	static void FindFriends () {
		Camera ();
		findfriendfromserver f = Obj ("findfriendfromserver", 0, 0).AddComponent<findfriendfromserver> ();
		f.sc = CardScroll ("find_scroll");
		f.fcard = (GameObject) Resources.Load ("friend_card");
		f.reff = f.gameObject.AddComponent<Animator> ();
		f.input = Obj ("find_input", 0, SearchButton.y).AddComponent<InputField> ();
		f.but = Btn ("find_button", SearchButton.x, SearchButton.y);
		f.but.AddComponent<SpriteRenderer> ();
		Text ("find_button_text", SearchButton.x, SearchButton.y, "find", f.but.transform);
		f.noresult = Text ("find_noresult", 0, 0, "-", f.transform).gameObject;
		f.noresult.SetActive (false);
		Button<but_return> ("back", BackButton.x, BackButton.y, "<");
	}
}
