// The scenes and prefabs of Mini Hockey, built in code with only the objects and fields their scripts look up
// (Unity kept them in scene files). The camera shows x -8.3..8.3, y -5..5; the table is x -8..8, y -3.6..3.6.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {

	/// <summary>
	/// The chips' tap children go on this layer. The masks ~(1 &lt;&lt; 8) clear only bit 8, value
	/// 256, so every other layer stays in.
	/// </summary>
	public const int TapLayer = 8;	// chips' tap areas: out of the aiming and AI casts

	/// <summary>
	/// Program calls this before loading "logo". Prefabs must run before Register_Shop, which reads
	/// the "code" prefab. The core scenes come before the Online, Plugins and Shop registrations.
	/// </summary>
	public static void RegisterAll () {
		Host.AnimationEvent ("on", 0.1f, "SetAnimIN");	// the chip's teleport clip
		Host.AnimationEvent ("on", 0.3f, "SetNewPos");
		Host.AnimationEvent ("on", 0.5f, "SetAnimOut");
		// The PopupIn and PopupOut events land on popup_clip, which InfoPlayer puts on the popup's
		// root.
		Host.AnimationEvent ("player1", 0, "PopupIn");	// the player info popup's clips
		Host.AnimationEvent ("player2", 0, "PopupIn");
		Host.AnimationEvent ("out", 0, "PopupOut");
		Prefabs ();
		Host.RegisterScene ("logo", Logo);
		Host.RegisterScene ("main_menu", MainMenu);
		Host.RegisterScene ("stats", Stats);
		Host.RegisterScene ("game", Game);
		Register_Online ();
		Register_Plugins ();
		Register_Shop ();
	}

	/// <summary>
	/// These are partial methods, so one without a body is dropped by the compiler together with
	/// every call to it, and the hooks cost nothing when unused. They must return void and stay
	/// private.
	/// </summary>
	static partial void Register_Online ();
	static partial void Register_Plugins ();
	static partial void Register_Shop ();
	static partial void Logo_Online ();
	static partial void Logo_Plugins ();
	static partial void Logo_Shop ();
	static partial void MainMenu_Online ();
	static partial void MainMenu_Plugins ();
	static partial void MainMenu_Shop ();
	static partial void Game_Online (main m);
	static partial void Game_Plugins (main m);
	static partial void Game_Shop (main m);

	// ---- builders

	public static GameObject Obj (string name, float x, float y, Transform parent = null) {
		// The parent is set before the position, and the position is world-space, so x and y are
		// world coordinates even for children; z is always 0.
		GameObject go = new GameObject (name);
		if (parent != null) go.transform.parent = parent;
		go.transform.position = new Vector3 (x, y);
		return go;
	}

	public static GameObject Btn (string name, float x, float y, Transform parent = null) {
		GameObject go = Obj (name, x, y, parent);
		// Every button gets a 1.6 by 0.8 collider and an Animator. Callers that need a different
		// tap area overwrite the size afterwards, as the code keys and the constructor's clear
		// button do.
		go.AddComponent<BoxCollider2D> ().size = new Vector2 (1.6f, 0.8f);
		go.AddComponent<Animator> ();
		return go;
	}

	public static TextMesh Text (string name, float x, float y, string text, Transform parent = null) {
		TextMesh t = Obj (name, x, y, parent).AddComponent<TextMesh> ();
		t.text = text;
		return t;
	}

	public static SpriteRenderer Spr (string name, float x, float y, Transform parent = null) {
		SpriteRenderer r = Obj (name, x, y, parent).AddComponent<SpriteRenderer> ();
		// Each call makes its own blank sprite with its own texture; no placeholder is shared.
		r.sprite = Blank ();
		return r;
	}

	public static Animator Anim (string name, Transform parent) {
		// The child is placed at its parent's world point, so the animated object sits right on
		// the parent.
		return Obj (name, parent.position.x, parent.position.y, parent).AddComponent<Animator> ();
	}

	// missing art: a blank placeholder
	public static Sprite Blank () {
		// It makes a 4 by 4 texture, a rect covering all of it and a centred pivot. A new texture
		// is created on every call.
		return Sprite.Create (new Texture2D (4, 4), new Rect (0, 0, 4, 4), new Vector2 (0.5f, 0.5f));
	}

	static Sprite[] Blanks (int n) {
		Sprite[] s = new Sprite[n];
		// For n = 0 the result is an empty array.
		for (int i = 0; i < n; i++) s[i] = Blank ();
		return s;
	}

	public static void Camera () {
		GameObject c = Obj ("Main Camera", 0, 0);
		// The "MainCamera" tag is what Unity's Camera.main looks up. Each scene builder calls this
		// first.
		c.tag = "MainCamera";
		c.AddComponent<Camera> ().orthographicSize = 5;
	}

	// the skin tables (sprites are placeholders; prices are coins per kvant)
	public static MSD Msd () {
		MSD d = Obj ("MSD", 0, 0).AddComponent<MSD> ();
		// Sprite counts match their price arrays index for index: 4 main, 8 easy, 8 flags and 4
		// each for premium, pseudo and 3d. A price at index i belongs to sprite i.
		d.mainSp = Blanks (4); d.mainSh = Blanks (4); d.Easy = Blanks (8); d.Flags = Blanks (8);
		d.PremiumS1 = Blanks (4); d.PremiumS2 = Blanks (4); d.PseudoS1 = Blanks (4); d.PseudoS2 = Blanks (4);
		d.S3dS1 = Blanks (4); d.S3dS2 = Blanks (4);
		d.CoinsMainSp = new int[] { 0, 10, 20, 40 };
		d.CoinsEasy = new int[] { 0, 5, 5, 10, 10, 15, 15, 20 };
		d.CoinsFlags = new int[] { 20, 20, 20, 20, 20, 20, 20, 20 };
		d.CoinsPremium = new int[] { 50, 60, 70, 80 };
		d.CoinsPseudo = new int[] { 60, 70, 80, 90 };
		d.CoinsS3dS1 = new int[] { 80, 90, 100, 120 };
		d.kvant = 10;
		return d;
	}

	static T Button<T> (string name, float x, float y, string label) where T : Component {
		GameObject go = Btn (name, x, y);
		Text (name + "_label", x, y, label, go.transform);
		// The caption is added as a child first and then the script on the button. The script is
		// returned so the caller can set scene, url or flags.
		return go.AddComponent<T> ();
	}

	// ---- prefabs: the dialogs ("yesno", "ok") and the promo code box ("code")

	static void Prefabs () {
		Host.Prefab ("yesno", go => Dialog (go));
		// "ok" reuses the same layout as "yesno" and only hides the no button, so both have the
		// same fields.
		Host.Prefab ("ok", go => Dialog (go).bNo.SetActive (false));	// its OK button only
		Host.Prefab ("code", go => {
			go.AddComponent<Animator> ();
			codeEnter c = go.AddComponent<codeEnter> ();
			Transform t = go.transform;
			c.tTitle = Text ("code_title", 0, 1.5f, "", t);
			c.tText = Text ("code_text", 0, 1.1f, "", t);
			c.tcText = Text ("code_entered", 0, 0.7f, "", t);
			c.b1 = Btn ("b1", -1.35f, 0.1f, t); c.b2 = Btn ("b2", -0.45f, 0.1f, t);
			c.b3 = Btn ("b3", 0.45f, 0.1f, t); c.b4 = Btn ("b4", 1.35f, 0.1f, t);
			// The four keys are 0.9 apart (x -1.35, -0.45, 0.45, 1.35). Their colliders shrink to
			// 0.8 by 0.5 so neighbouring keys no longer overlap, which the default width of 1.6
			// would cause.
			foreach (GameObject b in new GameObject[] { c.b1, c.b2, c.b3, c.b4 }) b.GetComponent<BoxCollider2D> ().size = new Vector2 (0.8f, 0.5f);
			c.bYes = Btn ("code_ok", -0.9f, -0.7f, t);
			c.bNo = Btn ("code_cancel", 0.9f, -0.7f, t);
			c.tYes = Text ("code_ok_text", -0.9f, -0.7f, "", c.bYes.transform);
			c.tNo = Text ("code_cancel_text", 0.9f, -0.7f, "X", c.bNo.transform);
		});
	}

	/// <summary>
	/// It returns the win component so the "ok" builder can reach bNo and hide it.
	/// </summary>
	static win Dialog (GameObject go) {
		go.AddComponent<Animator> ();
		win w = go.AddComponent<win> ();
		Transform t = go.transform;
		w.title = Text ("dialog_title", 0, 1.5f, "", t);
		w.text = Text ("dialog_text", 0, 0.5f, "", t);
		w.bYes = Btn ("dialog_yes", -1.5f, -1.5f, t);
		w.bNo = Btn ("dialog_no", 1.5f, -1.5f, t);
		w.yesText = Text ("dialog_yes_text", -1.5f, -1.5f, "", w.bYes.transform);
		w.noText = Text ("dialog_no_text", 1.5f, -1.5f, "", w.bNo.transform);
		return w;
	}

	// ---- "logo": the persistent start-up objects, then the main menu

	static void Logo () {
		// The objects are built in order: connection, prepare, gstat_manager, then the hooks.
		// Logo_Plugins finds "gstat_manager" by name, so it must exist before the hooks run. Only
		// after the hooks does the menu load.
		Camera ();
		GameObject c = Obj ("connection", 0, 0);
		connection con = c.AddComponent<connection> ();
		con.debug = Text ("connection_debug", 0, -4.5f, "", c.transform);
		con.debug.gameObject.SetActive (false);
		con.version = 1;
		con.market = Market;
		// These two prefabs are registered while "logo" is built, not in RegisterAll, so they only
		// exist after that scene has loaded.
		con.inviteManager = Host.Prefab ("inviteManager", go => go.AddComponent<invite_manager> ());
		con.billingManager = Host.Prefab ("billingManager", go => go.AddComponent<billing_manager> ());
		Obj ("prepare", 0, 0).AddComponent<prepare> ();
		Obj ("gstat_manager", 0, 0).AddComponent<gstat_manager> ();
		Logo_Online ();
		Logo_Plugins ();
		Logo_Shop ();
		Application.LoadLevel ("main_menu");
	}

	// ---- "main_menu": the mode buttons, money and stats, settings, shop, friends, promo code

	public static readonly Vector2 AiButton = new Vector2 (-5, 1), TwoButton = new Vector2 (-5, -1), BlitzButton = new Vector2 (0, 1),
		ChampButton = new Vector2 (0, -1), FriendButton = new Vector2 (5, 1), StatsButton = new Vector2 (5, -1), GiftButton = new Vector2 (-5, -3);

	/// <summary>
	/// The mode buttons form a grid at x -5, 0, 5 and y 1, -1, with stats at (5, -1) and the
	/// promo-code gift at (-5, -3). The player's panel is across the top-left at y 4.3.
	/// </summary>
	static void MainMenu () {
		Camera ();
		Mode ("mode_ai", AiButton, gameModes.emodes.ai, "AI", 3, 50, false);
		Mode ("mode_twoplayers", TwoButton, gameModes.emodes.twoplayers, "2 players", 3, 0, false);
		Mode ("mode_blitz", BlitzButton, gameModes.emodes.blitz, "blitz", 3, 100, true);
		Mode ("mode_champ", ChampButton, gameModes.emodes.champ, "championship", 3, 200, true);
		// Only the friend mode is marked as a room mode.
		Mode ("mode_friend", FriendButton, gameModes.emodes.friend, "friend", 3, 100, true).isRoomMode = true;
		Button<button> ("stats", StatsButton.x, StatsButton.y, "stats").scene = "stats";
		Button<gift> ("gift", GiftButton.x, GiftButton.y, "code");
		GameObject s = Obj ("stat_in_mainmenu", -6, 4.3f);
		s.AddComponent<Animator> ();
		stat_in_mainmenu st = s.AddComponent<stat_in_mainmenu> ();
		st.ico = Spr ("my_ico", -7.5f, 4.3f, s.transform);
		st.Name = Text ("my_name", -6, 4.6f, "", s.transform);
		st.level = Text ("my_level", -6, 4.2f, "", s.transform);
		st.money = Text ("money", -4, 4.3f, "", s.transform);
		MainMenu_Online ();
		MainMenu_Plugins ();
		MainMenu_Shop ();
	}

	/// <summary>
	/// Every mode gets 3 goals (as the callers pass), the scene "game" and an invokeTime of 0.35.
	/// The label shows the bid only when it is above zero: "AI (50)", but "2 players".
	/// </summary>
	static gameModes Mode (string name, Vector2 at, gameModes.emodes mode, string label, int goals, int bid, bool online) {
		GameObject go = Obj (name, at.x, at.y);
		gameModes g = go.AddComponent<gameModes> ();
		g.modes = mode; g.scene = "game"; g.goals = goals; g.money = bid; g.isOnline = online;
		g.button = Btn (name + "_button", at.x, at.y, go.transform);
		Text (name + "_label", at.x, at.y, label + (bid > 0 ? " (" + bid + ")" : ""), g.button.transform);
		g.locked = Text (name + "_locked", at.x, at.y - 0.4f, "locked", go.transform).gameObject;
		g.locked.SetActive (false);
		g.invokeTime = 0.35f;
		return g;
	}

	// ---- "stats": the player's statistics

	static void Stats () {
		// The figures form a column at x 0 from y 2 down to -2, one unit apart, with the
		// experience bar at -3.
		Camera ();
		stat s = Obj ("stat", 0, 0).AddComponent<stat> ();
		s.userIco = Spr ("ico", -5, 3);
		s.namePlayer = Text ("name", -3, 3, "");
		s.level = Text ("level", 0, 2, "");
		s.win = Text ("wins", 0, 1, "");
		s.fwin = Text ("dry_wins", 0, 0, "");
		s.goals = Text ("goals", 0, -1, "");
		s.totalgames = Text ("games", 0, -2, "");
		s.exp_p = Obj ("exp_bar", 0, -3);
		s.exp_t = Text ("exp", 0, -3, "");
		Button<but_return> ("back", BackButton.x, BackButton.y, "<");
	}

	// ---- "game": the match

	public static readonly Vector2 BackButton = new Vector2 (-7.3f, 4.4f);

	static void Game () {
		Camera ();
		Msd ();
		GameObject g = Obj ("main", 0, 0);
		main m = g.AddComponent<main> ();
		streaming s = g.AddComponent<streaming> ();
		s.debug = Text ("net_debug", 0, 0, "", g.transform);
		s.debug.gameObject.SetActive (false);
		// The AI starts disabled. Its radius 0.5 and radiusball 0.35 match the chip's and the
		// ball's collider radii.
		AI ai = g.AddComponent<AI> ();
		ai.enabled = false;
		ai.radius = 0.5f;
		ai.radiusball = 0.35f;
		ai.layer = ~(1 << TapLayer);
		g.AddComponent<timer> ();
		g.AddComponent<control> ();

		// the table: borders and the goal areas (vorota1 left, player 1's; vorota2 right)
		Wall ("border_top", 0, 3.85f, 16.5f, 0.5f, "border");
		Wall ("border_bottom", 0, -3.85f, 16.5f, 0.5f, "border");
		Wall ("border_left", -8.25f, 0, 0.5f, 8.2f, "border");
		Wall ("border_right", 8.25f, 0, 0.5f, 8.2f, "border");
		// The goals span x 7..8 on each side and y -1.2..1.2. They are triggers, so the ball
		// enters them instead of bouncing off.
		Wall ("vorota1", -7.5f, 0, 1f, 2.4f, "vorota1").isTrigger = true;
		Wall ("vorota2", 7.5f, 0, 1f, 2.4f, "vorota2").isTrigger = true;
		Obj ("background", 0, 0).AddComponent<manager_fields> ().background = Spr ("field", 0, 0);

		// The ball has radius 0.35, mass 0.5 and drag 0.8, against a chip's 0.5, 1 and 1.2.
		GameObject ball = Obj ("ball", 0, 0);
		ball.tag = "ball";
		ball.AddComponent<CircleCollider2D> ().radius = 0.35f;
		Body (ball, 0.5f, 0.8f);
		ball.AddComponent<Animator> ();
		ball.AddComponent<id_stream> ().id = "ball";
		m.ball = ball;
		// This builds eight chips, alternating players for each index. The ids come from the enum
		// name, for example "player1_0". They all start at (0, 0).
		for (int i = 0; i < 4; i++) {
			Chip (mt.eplayer.player1, i);
			Chip (mt.eplayer.player2, i);
		}

		// the players' panel
		m.score = Text ("score", 0, 4.5f, "0:0");
		m.info = Text ("info", 0, 4.1f, "");
		m.userIco1 = Spr ("user_ico1", -6.2f, 4.4f); m.userIco2 = Spr ("user_ico2", 6.2f, 4.4f);
		m.animUserIco1 = m.userIco1.gameObject.AddComponent<Animator> ();
		m.animUserIco2 = m.userIco2.gameObject.AddComponent<Animator> ();
		m.userName1 = Text ("user_name1", -4.5f, 4.6f, "Player 1");
		m.userName2 = Text ("user_name2", 4.5f, 4.6f, "Player 2");
		m.userLevel1 = Text ("user_level1", -4.5f, 4.2f, "0");
		m.userLevel2 = Text ("user_level2", 4.5f, 4.2f, "0");
		// The two turn-timer objects sit on the players' icons.
		m.time1 = Anim ("time1", m.userIco1.transform);
		m.time2 = Anim ("time2", m.userIco2.transform);
		m.AnimGoal = Anim ("goal", g.transform);
		m.AnimFoul = Anim ("foul", g.transform);
		m.AnimFXGoal1 = Anim ("fx_goal1", g.transform);
		m.AnimFXGoal2 = Anim ("fx_goal2", g.transform);
		m.LineFX = Anim ("line_fx", g.transform);
		m.FXGoal1 = Obj ("fx_goal1_sparks", -7.5f, 0);
		m.FXGoal2 = Obj ("fx_goal2_sparks", 7.5f, 0);
		m.defSp = Blank ();
		m.AiSp = Blank ();
		m.noiseGate = 0.05f;
		m.mini_skin1 = MiniSkin ("mini_skin1", -7.5f, 3.5f);
		m.mini_skin2 = MiniSkin ("mini_skin2", 7.5f, 3.5f);
		but_return back = Button<but_return> ("back", BackButton.x, BackButton.y, "<");
		back.isDialog = back.escape = back.noEscape = true;	// leaving the match asks first, by tap or by the back key

		// the hint hand
		help_manager h = g.AddComponent<help_manager> ();
		// The hints are placeholder texts. The second hand and the scissors start hidden.
		h.hand = Text ("hand", 0, 0, "[hint: drag back from this chip]").gameObject;
		h.anim = h.hand.AddComponent<Animator> ();
		h.hand2 = Text ("hand2", 0, 0, "[hint: tap twice]").gameObject;
		h.anim2 = h.hand2.AddComponent<Animator> ();
		h.hand2.SetActive (false);
		h.line = Obj ("hint_line", 0, 0).AddComponent<LineRenderer> ();
		h.scissors = Obj ("scissors", 0, 0);
		h.scissors.SetActive (false);

		// The order matters. InfoPlayer uses the user icons created above. Game_Plugins reads
		// m.EndLevel, so EndLevel must be set before it. Game_Shop finds the manager_fields built
		// earlier.
		m.lobb = Lobby ();
		m.matc = Match ();
		m.EndLevel = EndLevel ();
		m.chat = Chat ();
		InfoPlayer (m);
		Game_Online (m);
		Game_Plugins (m);
		Game_Shop (m);
	}

	static BoxCollider2D Wall (string name, float x, float y, float w, float h, string tag) {
		GameObject go = Obj (name, x, y);
		go.tag = tag;
		BoxCollider2D b = go.AddComponent<BoxCollider2D> ();
		b.size = new Vector2 (w, h);
		return b;
	}

	static void Body (GameObject go, float mass, float drag) {
		Rigidbody2D b = go.AddComponent<Rigidbody2D> ();
		b.mass = mass;
		b.drag = drag;
		// Every body gets angular drag 1; only mass and drag differ between the ball and the
		// chips.
		b.angularDrag = 1f;
	}

	static void Chip (mt.eplayer player, int i) {
		string id = player + "_" + i;
		GameObject go = Obj (id, 0, 0);
		Transform t = go.transform;
		go.tag = "Player";
		go.AddComponent<CircleCollider2D> ().radius = 0.5f;
		Body (go, 1f, 1.2f);
		go.AddComponent<Animator> ();
		go.AddComponent<id_stream> ().id = id;
		fishka f = go.AddComponent<fishka> ();
		f.player = player;
		f.AnimDouble = Anim (id + "_double", t);	// the double tap's effect
		f.arrow = Spr (id + "_arrow", 0, 0, t).gameObject;
		f.circle = Obj (id + "_circle", 0, 0, t);
		f.fxcircle = Obj (id + "_fxcircle", 0, 0, t);
		f.fxwhite = Obj (id + "_fxwhite", 0, 0, t);
		f.tap = Obj (id + "_tap", 0, 0, t);
		// The tap circle, radius 0.7, is wider than the body's 0.5. It is a trigger on TapLayer,
		// so it does not push other bodies and is kept out of the layer masks.
		f.tap.layer = TapLayer;
		CircleCollider2D tap = f.tap.AddComponent<CircleCollider2D> ();
		tap.radius = 0.7f;
		tap.isTrigger = true;
		f.line = Obj (id + "_line", 0, 0, t).AddComponent<LineRenderer> ();
		f.line2 = Obj (id + "_line2", 0, 0, t).AddComponent<LineRenderer> ();
		f.gcs = new Gradient ();
		f.layer = ~(1 << TapLayer);

		manager_skin s = go.AddComponent<manager_skin> ();
		s.body = Spr (id + "_body", 0, 0, t);
		s.shadow = Spr (id + "_shadow", 0, 0, t);
		s.blik = Spr (id + "_blik", 0, 0, t);
		s.blm = s.blik.gameObject.AddComponent<bloom> ();
		s.skin1 = Spr (id + "_skin1", 0, 0, t);
		s.psk1 = s.skin1.gameObject.AddComponent<posrot> ();
		s.skin2 = Spr (id + "_skin2", 0, 0, t);
		s.psk2 = s.skin2.gameObject.AddComponent<posrot> ();
		// The ZorderSprite and the pseudo3D both sit on skin2 and are linked through zp.
		s.zs = s.skin2.gameObject.AddComponent<ZorderSprite> ();
		s.ps3d = s.skin2.gameObject.AddComponent<pseudo3D> ();
		s.ps3d.zp = s.zs;
		// Both players' chips with the same index get the same tag, for example "f0".
		go.AddComponent<manager_position> ().tag = "f" + i;
	}

	static mini_skin MiniSkin (string name, float x, float y) {
		mini_skin s = Obj (name, x, y).AddComponent<mini_skin> ();
		// The front and back sprites share the same point.
		s.forward = Spr (name + "_f", x, y, s.transform);
		s.backward = Spr (name + "_b", x, y, s.transform);
		return s;
	}

	// the online lobby (blitz, friend): both players and their skins
	static lobby Lobby () {
		GameObject go = Obj ("lobby", 0, 0);
		go.AddComponent<Animator> ();
		lobby l = go.AddComponent<lobby> ();
		Transform t = go.transform;
		// The lobby is built hidden. The second player's name starts as "?" and the first one's as
		// empty.
		l.userIco1 = Spr ("lobby_ico1", -4, 1, t); l.userIco2 = Spr ("lobby_ico2", 4, 1, t);
		l.userName1 = Text ("lobby_name1", -4, 0, "", t); l.userName2 = Text ("lobby_name2", 4, 0, "?", t);
		l.userLevel1 = Text ("lobby_level1", -4, -0.5f, "", t); l.userLevel2 = Text ("lobby_level2", 4, -0.5f, "", t);
		l.state = Text ("lobby_state", 0, 2.5f, "", t);
		l.fskin1 = Spr ("lobby_fskin1", -4, -1.5f, t); l.bskin1 = Spr ("lobby_bskin1", -4, -1.5f, t);
		l.fskin2 = Spr ("lobby_fskin2", 4, -1.5f, t); l.bskin2 = Spr ("lobby_bskin2", 4, -1.5f, t);
		go.SetActive (false);
		return l;
	}

	// the championship: three rounds
	static match Match () {
		GameObject go = Obj ("match", 0, 0);
		go.AddComponent<Animator> ();
		match m = go.AddComponent<match> ();
		Transform t = go.transform;
		// The three cards sit at x -4, 0 and 4 on y 1. The two find cards sit below the last two
		// (x 0 and 4, y -1). The cup text and the whole panel start hidden.
		m.card14 = Card ("card14", -4, t); m.card12 = Card ("card12", 0, t); m.card11 = Card ("card11", 4, t);
		m.f12 = Find ("f12", 0, t); m.f11 = Find ("f11", 4, t);
		m.cubok = Text ("match_cup", 0, 3, "champion!", t).gameObject;
		m.cubok.SetActive (false);
		go.SetActive (false);
		return m;
	}

	static card_champ Card (string name, float x, Transform parent) {
		card_champ c = Obj (name, x, 1, parent).AddComponent<card_champ> ();
		// The user pictures sit 0.5 either side of the card. A "won" marker is 0.6 above each, and
		// both markers start hidden.
		c.user1 = Spr (name + "_user1", x - 0.5f, 1, c.transform);
		c.user2 = Spr (name + "_user2", x + 0.5f, 1, c.transform);
		c.score = Text (name + "_score", x, 0.4f, "", c.transform);
		c.win1 = Text (name + "_win1", x - 0.5f, 1.6f, "won", c.transform).gameObject;
		c.win2 = Text (name + "_win2", x + 0.5f, 1.6f, "won", c.transform).gameObject;
		c.win1.SetActive (false); c.win2.SetActive (false);
		return c;
	}

	static card_findMatch Find (string name, float x, Transform parent) {
		card_findMatch c = Obj (name, x, -1, parent).AddComponent<card_findMatch> ();
		c.user = Spr (name + "_user", x, -1, c.transform);
		c.score = Text (name + "_score", x, -1.6f, "", c.transform);
		// The two markers share the card's point and both start hidden.
		c.win1 = Obj (name + "_win1", x, -1, c.transform); c.win2 = Obj (name + "_win2", x, -1, c.transform);
		c.win1.SetActive (false); c.win2.SetActive (false);
		return c;
	}

	// the end screen
	public static readonly Vector2 RematchButton = new Vector2 (0, -2), EndBackButton = new Vector2 (-3, -2), AddFriendButton = new Vector2 (3, -2), FacebookButton = new Vector2 (0, -3.2f);

	static endlevel EndLevel () {
		GameObject go = Obj ("endlevel", 0, 0);
		endlevel e = go.AddComponent<endlevel> ();
		Transform t = go.transform;
		e.cubok = Anim ("end_cup", t); e.moneys = Anim ("end_moneys", t); e.message = Anim ("end_message", t);
		e.text = Text ("end_title", 0, 2.5f, "", t);
		e.message_text = Text ("end_message_text", 0, 1.5f, "", t);
		e.bid = Text ("end_bid", 0, 0.5f, "", t);
		e.userIco1 = Spr ("end_ico1", -3, 1, t); e.userIco2 = Spr ("end_ico2", 3, 1, t);
		e.button = Btn ("end_rematch", RematchButton.x, RematchButton.y, t);
		e.button_text = Text ("end_rematch_text", RematchButton.x, RematchButton.y, "", e.button.transform);
		// The buttons form a row at y -2: menu at -3, rematch at 0, add friend at 3. The menu
		// button's but_return has noEscape and showAD set; the Facebook button and the whole
		// screen start hidden.
		GameObject back = Btn ("end_back", EndBackButton.x, EndBackButton.y, t);
		but_return r = back.AddComponent<but_return> ();
		r.noEscape = r.showAD = true;
		Text ("end_back_text", EndBackButton.x, EndBackButton.y, "menu", back.transform);
		e.back = back;
		e.but_addFriend = Btn ("end_addfriend", AddFriendButton.x, AddFriendButton.y, t);
		e.but_addFriend_text = Text ("end_addfriend_text", AddFriendButton.x, AddFriendButton.y, "", e.but_addFriend.transform);
		e.but_facebook = Btn ("end_facebook", FacebookButton.x, FacebookButton.y, t);
		Text ("end_facebook_text", FacebookButton.x, FacebookButton.y, "facebook", e.but_facebook.transform);
		e.but_facebook.SetActive (false);
		go.SetActive (false);
		return e;
	}

	// the player info popup: a player's picture shows his figures; its buttons are below the table, out of the ball's way
	public static readonly Vector2 InfoCloseButton = new Vector2 (-6, -4.4f), InfoAddFriendButton = new Vector2 (-3.5f, -4.4f);

	static void InfoPlayer (main m) {
		GameObject go = Obj ("info_player", 0, 0);
		go.AddComponent<Animator> ();
		info_player p = go.AddComponent<info_player> ();
		GameObject panel = Obj ("info_panel", 0, 0, go.transform);
		// popup_clip goes on the root, which stays active, while the panel it toggles starts
		// hidden at the end of this method.
		go.AddComponent<popup_clip> ().panel = panel;
		Transform t = panel.transform;
		p.player1 = m.userIco1.gameObject; p.player2 = m.userIco2.gameObject;
		// The colliders are added to main's user icons, so this must run after Game has made
		// userIco1 and userIco2.
		p.player1.AddComponent<BoxCollider2D> (); p.player2.AddComponent<BoxCollider2D> ();
		p.icoPlayer = Spr ("info_ico", 0, 2.3f, t);
		p.namePlayer = Text ("info_name", 0, 1.6f, "", t);
		p.level = Text ("info_level", 0, 1, "", t);
		p.wins = Text ("info_wins", 0, 0.5f, "", t);
		p.fwins = Text ("info_fwins", 0, 0, "", t);
		p.goals = Text ("info_goals", 0, -0.5f, "", t);
		p.gamecounts = Text ("info_games", 0, -1, "", t);
		p.button = Btn ("info_close", InfoCloseButton.x, InfoCloseButton.y, t);
		Text ("info_close_text", InfoCloseButton.x, InfoCloseButton.y, "close", p.button.transform);
		p.but_addFriend = Btn ("info_addfriend", InfoAddFriendButton.x, InfoAddFriendButton.y, t);
		p.but_addFriend_text = Text ("info_addfriend_text", InfoAddFriendButton.x, InfoAddFriendButton.y, "", p.but_addFriend.transform);
		panel.SetActive (false);
	}

	// the chat panel of online games
	public static readonly string[] ChatKeys = { "chat_hello", "chat_goodluck", "chat_niceshot", "chat_goodgame" };

	static chatsystem Chat () {
		// The chat button is the Btn itself, and c.chat is the Animator that Btn added. Its
		// message buttons run left from x 5.5 in steps of 1.8 (5.5, 3.7, 1.9, 0.1) on the same row
		// y = -4.4.
		GameObject go = Btn ("chat", 7.3f, -4.4f);
		Text ("chat_label", 7.3f, -4.4f, "chat", go.transform);
		chatsystem c = go.AddComponent<chatsystem> ();
		Transform t = go.transform;
		c.chat = go.GetComponent<Animator> ();
		// The same ChatKeys array is assigned, not a copy, so changing c.mess changes ChatKeys
		// too.
		c.mess = ChatKeys;
		c.bchat = new GameObject[ChatKeys.Length];
		c.bchattext = new TextMesh[ChatKeys.Length];
		for (int i = 0; i < ChatKeys.Length; i++) {
			c.bchat[i] = Btn ("chat_" + i, 5.5f - i * 1.8f, -4.4f, t);
			c.bchattext[i] = Text ("chat_text" + i, 5.5f - i * 1.8f, -4.4f, "", c.bchat[i].transform);
		}
		c.Mes1 = Anim ("chat_mes1", t); c.Mes2 = Anim ("chat_mes2", t);
		c.MesT1 = Text ("chat_said", -4, -4.4f, "", t);
		c.MesT2 = Text ("chat_heard", 4, -4.4f, "", t);
		return c;
	}
}

// Unity's part: the info popup's clips, which slide it in ("player1" / "player2") and aside ("out"); its panel shows while it is in
public class popup_clip : MonoBehaviour {
	public GameObject panel;
	/// <summary>
	/// The panel must be assigned before a clip event fires, or this throws. InfoPlayer assigns it
	/// right after adding the component.
	/// </summary>
	void PopupIn () { panel.SetActive (true); }
	void PopupOut () { panel.SetActive (false); }
}
