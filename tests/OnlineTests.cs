using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using Xunit;

// A second player's client: logs in to the server stand-in and speaks streaming.cs's protocol.
class Rival {
	public readonly SmartFox sfs = new SmartFox ();
	public readonly List<string> Got = new List<string> ();	// room data received, room events, extension answers
	public string Name;
	public SFSObject Answer;

	public Rival (int port, string name) {
		// Logs in only once connected; the rival's events fire only when ProcessEvents is called,
		// which Run does each frame.
		sfs.AddEventListener (SFSEvent.CONNECTION, e => sfs.Send (new LoginRequest (name)));
		sfs.AddEventListener (SFSEvent.LOGIN, e => Name = (string) e.Params["name"]);
		sfs.AddEventListener (SFSEvent.USER_ENTER_ROOM, e => Got.Add ("enter"));
		// Room messages carry CLZF2-compressed bytes turned into a string by streaming's
		// converter; this reverses both to get the text.
		sfs.AddEventListener (SFSEvent.OBJECT_MESSAGE, e => Got.Add (Encoding.UTF8.GetString (CLZF2.Decompress (
			streaming.ConvertStringToByteData (((SFSObject) e.Params["message"]).GetUtfString ("data"))))));
		sfs.AddEventListener (SFSEvent.EXTENSION_RESPONSE, e => { Got.Add ((string) e.Params["cmd"]); Answer = (SFSObject) e.Params["params"]; });
		sfs.Connect ("127.0.0.1", port);
	}

	public bool Saw (string text) { return Got.Any (g => g.Contains (text)); }

	public void Data (string actions) {
		SFSObject o = new SFSObject ();
		// The reverse of the decoding above, so the game reads the text as though another copy of
		// the game had sent it.
		o.PutUtfString ("data", streaming.ConvertByteDataToString (CLZF2.Compress (Encoding.UTF8.GetBytes (actions))));
		sfs.Send (new ObjectMessageRequest (o));
	}

	public void Ext (string cmd, params object[] kv) {
		SFSObject o = new SFSObject ();
		for (int i = 0; i < kv.Length; i += 2) o.Put ((string) kv[i], kv[i + 1]);
		sfs.Send (new ExtensionRequest (cmd, o));
	}
}

// Online play through fox, the server stand-in and the update host, started in-process; the game starts from "logo".
public class OnlineTests : GameTest {
	/// <summary>
	/// Port 0 lets the OS pick a free port; the field initializer runs first, so the constructor
	/// below can read server.Port.
	/// </summary>
	readonly GameServer server = new GameServer (0).Start ();
	readonly UpdateHost updates;
	Rival rival;

	public OnlineTests () {
		updates = new UpdateHost (0, "127.0.0.1:" + server.Port, "1").Start ();
		// WWW rewrites this host name to the local update host, which hands out the game server's
		// address.
		Host.HostMap["updates.example"] = "127.0.0.1:" + updates.Port;
		mt.isSip = false;
		Load ("logo");
		Until (() => fox.isLogin, 60);	// the start-up download runs on the thread pool: allow it real time
		Assert.True (mt.online);
	}

	public override void Dispose () {
		// Servers and the host mapping go first; base.Dispose then resets the host.
		server.Stop ();
		updates.Stop ();
		Host.HostMap.Remove ("updates.example");
		base.Dispose ();
	}

	// frames in real time (the rival's events handled between them) for the given game time or until done
	bool Run (float seconds, Func<bool> done = null) {
		for (float t = 0; t < seconds && (done == null || !done ()); t += Host.FrameTime) {
			Host.Step ();
			if (rival != null) rival.sfs.ProcessEvents ();
			Thread.Sleep (1);
		}
		return done != null && done ();
	}

	void Until (Func<bool> done, float seconds = 10) { Assert.True (Run (seconds, done)); }

	void Rival (string name) {
		rival = new Rival (server.Port, name);
		// Waits for LOGIN's name, as the server may rename the rival to a guest.
		Until (() => rival.Name != null);
	}

	void StartBlitz () {
		// Enough coins for the blitz bid.
		mt.money = 500;
		Host.Tap (Scenes.BlitzButton);
		Until (() => Application.loadedLevelName == "game" && mt.mscript != null);
		Until (() => mt.mscript.lobb.state.text == loc.get ("find"));	// waiting in a room of its level
	}

	[Fact]
	public void BlitzPairsTwoPlayersAndStreamsTheMatch () {
		Rival ("rival");
		StartBlitz ();
		// Joining the game's level makes the server put the rival in the room where the game
		// waits, pairing the two.
		rival.Ext ("rand", "level", mt.Layerlevel);
		// The text that follows answers the game's own connectOK and initSession, in
		// streaming.cs's format.
		Until (() => rival.Saw ("connectOK"));			// the room is active: the game asks to start
		rival.Data ("Action;macro;connectOK:1:;0;");
		Until (() => rival.Saw ("initSession"));		// and sends its player
		rival.Data ("Action;initSession;-1000;Rival;;7;1;0;2;3;easy;2;0;1;rival;0;");
		Until (() => mt.mscript.startgame);
		Assert.Equal (mt.eplayer.player1, mt.player);	// the higher toss plays first
		Run (1.5f);
		Assert.Contains ("Rival", Host.ScreenTexts ());
		Assert.Equal ("rival", mt.user2.id);

		// the opponent's picture opens his figures; add-friend saves him once; close hides them
		Host.Tap (At ("user_ico2"));
		Assert.Equal ("Rival", Obj ("info_name").GetComponent<TextMesh> ().text);
		Assert.Equal ("7", Obj ("info_level").GetComponent<TextMesh> ().text);
		Host.Tap (Scenes.InfoAddFriendButton);
		// Tapped twice, the friend list still holds the name once.
		Host.Tap (Scenes.InfoAddFriendButton);
		Assert.Equal ("rival", PlayerPrefs.GetString ("friendsList"));
		Host.Tap (Scenes.InfoCloseButton);
		Assert.Null (Obj ("info_panel"));

		// our kick reaches the rival; the rival's kick moves our mirror chip
		Vector2 p = GameObject.Find ("player1_0").transform.position;
		Host.Drag (p, p + new Vector2 (0, 1.5f));
		Until (() => rival.Saw ("Action;kick;"));
		Assert.True (rival.Saw (";arrow;"));			// the aim arrow was streamed while the drag was held
		Vector3 before = GameObject.Find ("player2_0").transform.position;
		// The rival names its own player1_0, which is player2_0 on this side.
		rival.Data ("Action;kick;0;-300;0;0;player1_0;0;");
		Run (1);
		Assert.NotEqual (before, GameObject.Find ("player2_0").transform.position);

		// the rival's goal counts for player 2 here
		rival.Data ("Action;goal;player2;1;0;");
		Until (() => mt.scoreP2 == 1);

		// the rival quits: the game goes on against the AI
		rival.sfs.Send (new LeaveRoomRequest ());
		Until (() => mt.mode == gameModes.emodes.ai);
		Assert.True (mt.mscript.GetComponent<AI> ().enabled);
	}

	[Fact]
	public void BlitzWithNobodyToPairPlaysTheAiAfter30Seconds () {
		StartBlitz ();
		// Not before 29 seconds, but by 31: the switch to the AI lies between the two.
		Assert.False (Run (29, () => mt.mode == gameModes.emodes.ai));
		Until (() => mt.mode == gameModes.emodes.ai, 2);
		Assert.True (mt.mscript.startgame);
		Assert.Equal ("Guest", mt.user2.name);
	}

	[Fact]
	public void FriendsShowWhoIsOnlineAndTheSearchListsServerUsers () {
		Rival ("ghost");
		// Having logged in once, ghost is known to the server, so "online" lists it as offline
		// instead of leaving it out.
		rival.sfs.Disconnect ();	// a friend who has quit
		Rival ("rival");
		PlayerPrefs.SetString ("friendsList", "rival,ghost");
		foreach (string f in new[] { "rival", "ghost" }) {
			PlayerPrefs.SetString ("friendname-" + f, f.ToUpper ());
			PlayerPrefs.SetString ("friendphoto-" + f, "noData");
		}
		Host.Tap (Scenes.FriendsButton);
		// Friend cards show the saved friendname, here upper case; search results below show the
		// server's name.
		Until (() => Card ("RIVAL") != null && Card ("RIVAL").online);
		Assert.False (Card ("GHOST").online);
		Assert.Equal (loc.get ("offline"), Card ("GHOST").t_status.text);
		Host.Tap (Card ("RIVAL").clean.transform.position);	// deletes that friend alone
		Run (0.5f);
		Assert.Equal ("ghost", PlayerPrefs.GetString ("friendsList"));
		Assert.NotNull (Card ("GHOST"));

		Host.Tap (Scenes.FindFriendsButton);
		Until (() => Application.loadedLevelName == "find_friends");
		// The server lowercases both sides, so "IVA" finds "rival".
		Find<UnityEngine.UI.InputField> ().text = "IVA";
		Host.Tap (Scenes.SearchButton);
		Until (() => Card ("rival") != null);
		Run (0.1f);
		Assert.Equal (loc.get ("online"), Card ("rival").t_status.text);
	}

	[Fact]
	public void LoginButtonSignsInAgainAndLogoutClearsTheAutologin () {
		mt.online = false;	// offline, as after "no" to the update dialog
		Run (0.1f);
		Host.Tap (At ("login"));
		Until (() => Application.loadedLevelName == "main_menu" && mt.online);
		Run (0.1f);
		Assert.Equal (loc.get ("logout"), Obj ("login_text").GetComponent<TextMesh> ().text);
		Host.Tap (At ("login"));
		// Logout clears autologin at once; the game then signs in again and comes back to the menu
		// online.
		Assert.Equal ("", PlayerPrefs.GetString ("autologin"));
		Until (() => Application.loadedLevelName == "main_menu" && mt.online);
	}

	[Fact]
	public void FacebookFriendTheServerHasNotSeenIsInvitedByItsFacebookId () {
		mt.provider = "fb";
		// Id "7" has never logged in to the server, so the card's tap must go out as a Facebook
		// request.
		SPFacebook.instance.friendsList.Add (new FacebookUserInfo ("7", "Ann Lee"));
		List<fox.Users> asked = fox.UserList;
		Host.Load ("fbfriends");
		// The list object is replaced when the server's answer arrives, so a change of reference
		// marks it.
		Until (() => fox.UserList != asked);	// the server's answer on who is online
		Run (0.5f);
		Host.Tap (Card ("Ann\nLee").button.transform.position);
		Assert.Contains ("[facebook] request to 7", Log.ToString ());
	}

	static friend_card Card (string name) {
		return UnityEngine.Object.FindObjectsOfType<friend_card> ().FirstOrDefault (c => c.NamePlayer.text == name);
	}

	[Fact]
	public void InviteRefusedReachesTheInvitersLobby () {
		Rival ("rival");
		PlayerPrefs.SetString ("friendsList", "rival");
		PlayerPrefs.SetString ("friendname-rival", "Rival");
		PlayerPrefs.SetString ("friendphoto-rival", "noData");
		Host.Tap (Scenes.FriendsButton);
		Until (() => Card ("Rival") != null && Card ("Rival").online);
		Run (1);
		Host.Tap (Card ("Rival").button.transform.position);
		Until (() => rival.Saw ("invite"));
		Until (() => mt.mscript != null && mt.mscript.lobb.state.text == loc.get ("waitfriend"));
		Assert.Equal (gameModes.emodes.friend, mt.mode);
		// The room id comes from the invite the rival received; "no" makes the server send
		// "decline" to the user waiting there.
		rival.Ext ("answer", "room", rival.Answer.GetInt ("room"), "yes", false);
		Until (() => mt.mscript.lobb.Dismiss);
	}

	[Fact]
	public void InviteAcceptedJoinsBothInOneRoom () {
		Rival ("rival");
		// The server answers [name, id, online] per name; index 1 is the numeric id the invite
		// needs.
		rival.Ext ("online", "names", Names (mt.user1.id));
		Until (() => rival.Saw ("online"));
		rival.Ext ("invite", "id", rival.Answer.GetSFSArray ("users").GetSFSArray (0).GetInt (1));
		Until (() => Host.ScreenTexts ().Contains (loc.get ("invitation")));
		// The invitation dialog's yes button lies at this point.
		Host.Tap (new Vector2 (-1.5f, -1.5f));				// yes
		Until (() => rival.Saw ("enter") && Application.loadedLevelName == "game");
		Assert.Equal (gameModes.emodes.friend, mt.mode);
		Until (() => rival.Saw ("connectOK"));
	}

	static SFSArray Names (string name) {
		SFSArray a = new SFSArray ();
		a.AddUtfString (name);
		return a;
	}
}
