// The settings panel of the main menu (sound, language, login); the shop's scenes: "shop" (skin patterns, fields, formations in tabbed
// carousels; in-app packs; the way to the constructor), "patterns_construct" (five cards of own skins) and
// "skin_editor" (a base and a skin chosen in carousels, then paid).
using UnityEngine;

public static partial class Scenes {

	/// <summary>
	/// Where the main menu's shop button sits, in world units. It shares the row y = -3 with the
	/// gift (-5), friends (-2.5), Facebook friends (0) and rate (5) buttons, so moving one along x
	/// can make it overlap another.
	/// </summary>
	public static readonly Vector2 ShopButton = new Vector2 (2.5f, -3);
	/// <summary>
	/// Set once by Register_Shop and handed to every editor tab as its item prefab. It stays null
	/// until Register_Shop has run, so "skin_editor" has to be built after registration.
	/// </summary>
	static GameObject skinItem;

	/// <summary>
	/// RegisterAll calls this after Prefabs. The three scene names are the strings that
	/// button.scene and card_construct.scene point at elsewhere in this class.
	/// </summary>
	static partial void Register_Shop () {
		Host.RegisterScene ("shop", Shop);
		Host.RegisterScene ("patterns_construct", Construct);
		Host.RegisterScene ("skin_editor", Editor);
		Host.AnimationEvent ("clear", 0.3f, "Clear");	// the constructor card's clearing clip
		// Reads the "code" prefab that Prefabs registers. That works only because RegisterAll
		// calls Prefabs before this method; if the load gave null, GetComponent would throw here.
		codeEnter c = ((GameObject) Resources.Load ("code")).GetComponent<codeEnter> ();
		c.code1 = "1234321";	// promo codes: start-up pack and all flags; start-up pack
		c.code2 = "4321234";
		// The builder gives each item a sprite, a 1.2 by 1.2 tap collider and an id_zap, plus two
		// child sprites named "1" and "back". The child "1" carries a pseudo3D and a posrot, both
		// switched off at first.
		skinItem = Host.Prefab (null, go => {	// an item of the editor's carousels
			go.AddComponent<SpriteRenderer> ();
			go.AddComponent<BoxCollider2D> ().size = new Vector2 (1.2f, 1.2f);
			go.AddComponent<id_zap> ();
			GameObject one = Spr ("1", 0, 0, go.transform).gameObject;
			one.AddComponent<pseudo3D> ().enabled = false;
			one.AddComponent<posrot> ().enabled = false;
			Spr ("back", 0, 0, go.transform);
		});
	}

	/// <summary>
	/// MainMenu runs this after the Online and Plugins hooks, so the shop button and the settings
	/// panel come last in the menu.
	/// </summary>
	static partial void MainMenu_Shop () {
		Button<button> ("shop", ShopButton.x, ShopButton.y, "shop").scene = "shop";
		Settings ();
	}

	/// <summary>
	/// This finds the manager_fields that Game put on "background" earlier in the same build; Game
	/// calls this hook last for that reason. The three blank sprites line up with the three field
	/// cards of the shop (field_num 0 to 2).
	/// </summary>
	static partial void Game_Shop (main m) {
		Object.FindObjectOfType<manager_fields> ().fields = Blanks (3);
	}

	// a button with a sprite and a caption; gives the caption (its parent is the button)
	static TextMesh SprBtn (string name, float x, float y, string label, Transform parent = null) {
		GameObject go = Btn (name, x, y, parent);
		go.AddComponent<SpriteRenderer> ();
		return Text (name + "_text", x, y, label, go.transform);
	}

	// ---- the settings panel

	static void Settings () {
		// The three controls sit along the bottom row y = -4.4, two units apart at x -7.3, -5.3
		// and -3.3. Each state image (on/off, eight language flags) is its own blank sprite.
		settingsMainMenu s = Obj ("settingsMainMenu", 0, 0).AddComponent<settingsMainMenu> ();
		s.sound = SprBtn ("sound", -7.3f, -4.4f, "sound").transform.parent.gameObject;
		s.sound_on = Blank (); s.sound_off = Blank ();
		// Both the caption (tlang) and its button (lang) are kept, so the script can change the
		// text and the object separately; the login button is built the same way just below.
		s.tlang = SprBtn ("lang", -5.3f, -4.4f, "");
		s.lang = s.tlang.transform.parent.gameObject;
		s.rus = Blank (); s.eng = Blank (); s.che = Blank (); s.germ = Blank ();
		s.ispan = Blank (); s.port = Blank (); s.slovak = Blank (); s.ukr = Blank ();
		s.tlogin = SprBtn ("login", -3.3f, -4.4f, "");
		s.login = s.tlogin.transform.parent.gameObject;
	}

	// ---- "shop"

	public static readonly string[] ShopTabs = { "patterns", "fields", "formations" };

	/// <summary>
	/// Tabs sit at y 3.5 with x = -4 + 4i, which gives -4, 0 and 4. Each tab holds its own scroll
	/// of width 2.4 with the same tap zone, x -8.3..8.3 and y -2.5..2.0. Its cards are parented to
	/// the tab's transform.
	/// </summary>
	static void Shop () {
		Camera ();
		Msd ();
		Button<but_return> ("back", BackButton.x, BackButton.y, "<");
		shop_tab st = Obj ("shop_tab", 0, 3.5f).AddComponent<shop_tab> ();
		st.tabs = new GameObject[ShopTabs.Length];
		for (int i = 0; i < ShopTabs.Length; i++) {
			GameObject tab = Btn (ShopTabs[i], -4 + 4 * i, 3.5f);
			tab.AddComponent<TextMesh> ().text = ShopTabs[i];
			scroll sc = tab.AddComponent<scroll> ();
			sc.width = 2.4f;
			sc.tapZone = new Rect (-8.3f, -2.5f, 16.6f, 4.5f);
			st.tabs[i] = tab;
		}
		// The patterns tab gets six cards: easy 0 (free), easy 1, flags 0, premium 0, pseudo 0 and
		// d3D 0.
		Transform pt = st.tabs[0].transform;
		Pattern (pt, manager_skin.etype.easy, 0).isFree = true;
		Pattern (pt, manager_skin.etype.easy, 1);
		Pattern (pt, manager_skin.etype.flags, 0);
		pattern p = Pattern (pt, manager_skin.etype.premium, 0);
		// Only the premium card is marked as an upgrade, with the upgrade base values 1 and 2.
		p.isUpgrade = true; p.up1_base = 1; p.up2_base = 2;
		Pattern (pt, manager_skin.etype.pseudo, 0);
		Pattern (pt, manager_skin.etype.d3D, 0);
		// Field prices are 300·i, giving 0, 300 and 600 coins; only field 0 is free.
		for (int i = 0; i < 3; i++) {
			GameObject b; TextMesh t; GameObject sel;
			fields_card f = ShopCard ("field_" + i, st.tabs[1].transform, out b, out t, out sel).AddComponent<fields_card> ();
			f.field_num = i; f.coins = 300 * i; f.isFree = i == 0; f.button = b; f.text_button = t; f.selected = sel;
		}
		// Formation prices are 200·i, giving 0, 200, 400 and 600; only formation 0 is free.
		for (int i = 0; i < 4; i++) {
			GameObject b; TextMesh t; GameObject sel;
			poshop f = ShopCard ("pos_" + i, st.tabs[2].transform, out b, out t, out sel).AddComponent<poshop> ();
			f.pos_num = i; f.coins = 200 * i; f.isFree = i == 0; f.button = b; f.text_button = t; f.selected = sel;
		}
		// The two packs share the bottom row y = -4.2 at x -4 and -1. The flags pack is not
		// consumed, so it is one-time; the start-up pack is consumed.
		InApp ("inapp_flags", -4, billing_manager.SKU.flags, "all flags", false);
		InApp ("inapp_startup", -1, billing_manager.SKU.startup, "start-up pack", true);
		// The lock object and its constructor button share the point (4.5, -4.2), and the "(level
		// 8)" text is 0.6 above them. The button opens "patterns_construct".
		editor_lock l = Obj ("editor_lock", 4.5f, -4.2f).AddComponent<editor_lock> ();
		l.but = Button<button> ("constructor", 4.5f, -4.2f, "constructor");
		l.but.scene = "patterns_construct";
		l.loc = Text ("constructor_locked", 4.5f, -3.6f, "(level 8)", l.transform).gameObject;
	}

	// a carousel card: name, price or state on its button, selection mark
	static GameObject ShopCard (string name, Transform tab, out GameObject button, out TextMesh text, out GameObject selected) {
		// Obj sets the world position after parenting, so every card starts at world (0, 0)
		// whatever its tab. The name sits 1.8 above, the button 1.4 below and the selection mark
		// 2.2 above.
		GameObject go = Obj (name, 0, 0, tab);
		Text (name + "_name", 0, 1.8f, name, go.transform);
		text = SprBtn (name + "_button", 0, -1.4f, "", go.transform);
		button = text.transform.parent.gameObject;
		selected = Obj (name + "_selected", 0, 2.2f, go.transform);
		return go;
	}

	/// <summary>
	/// The card name is the enum name followed by the number, for example "premium0". The four skin
	/// sprites are stacked at y 0.6 in the order sh, sp, sk2, sk1, and the coin text sits at -0.6.
	/// </summary>
	static pattern Pattern (Transform tab, manager_skin.etype type, int n) {
		GameObject b; TextMesh t; GameObject sel;
		GameObject go = ShopCard (type.ToString () + n, tab, out b, out t, out sel);
		pattern p = go.AddComponent<pattern> ();
		p.type = type; p.num_skin = n; p.button = b; p.button_text = t; p.selected = sel;
		// Btn always adds an Animator, so this lookup always finds one.
		p.aButton = b.GetComponent<Animator> ();
		p.sh = Spr (go.name + "_sh", 0, 0.6f, go.transform); p.sp = Spr (go.name + "_sp", 0, 0.6f, go.transform);
		p.sk2 = Spr (go.name + "_sk2", 0, 0.6f, go.transform); p.sk1 = Spr (go.name + "_sk1", 0, 0.6f, go.transform);
		p.coins_text = Text (go.name + "_coins", 0, -0.6f, "", go.transform);
		return p;
	}

	static void InApp (string name, float x, billing_manager.SKU sku, string label, bool consume) {
		inapp_pattern p = Obj (name, x, -4.2f).AddComponent<inapp_pattern> ();
		// isOneTime is set to the opposite of consume, so exactly one of the two flags is true for
		// each pack.
		p.sku = sku; p.isConsume = consume; p.isOneTime = !consume;
		Text (name + "_label", x, -3.6f, label, p.transform);
		p.button_text = SprBtn (name + "_button", x, -4.2f, "$", p.transform);
		p.button = p.button_text.transform.parent.gameObject;
	}

	// ---- "patterns_construct": five cards of own skins

	static void Construct () {
		// Five cards for i = 1..5 at x = 3i - 9, which gives -6, -3, 0, 3 and 6, all at y 0.5.
		// Each card's id is its object name, "cardconstruct_1" to "cardconstruct_5".
		Camera ();
		Msd ();
		Button<but_return> ("back", BackButton.x, BackButton.y, "<");
		for (int i = 1; i < 6; i++) {
			float x = 3 * i - 9;
			GameObject go = Obj ("cardconstruct_" + i, x, 0.5f);
			go.AddComponent<BoxCollider2D> ().size = new Vector2 (2.4f, 2f);
			go.AddComponent<Animator> ();
			card_construct c = go.AddComponent<card_construct> ();
			Transform t = go.transform;
			c.id = go.name;
			c.scene = "skin_editor";
			c.mainSH = Spr (go.name + "_sh", x, 0.5f, t); c.main = Spr (go.name + "_main", x, 0.5f, t);
			c.backward = Spr (go.name + "_backward", x, 0.5f, t); c.forward = Spr (go.name + "_forward", x, 0.5f, t);
			c.create = Text (go.name + "_create", x, 0.5f, "+", t).gameObject;
			c.create.SetActive (false);
			c.button_text = SprBtn (go.name + "_button", x, -1.3f, "", t);
			c.button = c.button_text.transform.parent.gameObject;
			c.gselect = Obj (go.name + "_selected", x, 1.9f, t);
			// The clear button sits 0.9 right of and 2.1 above the card. Its collider is cut from
			// Btn's 1.6 by 0.8 down to 0.6 by 0.5 so it stays inside the corner. It starts hidden,
			// like the "+" create text.
			c.gclear = Btn (go.name + "_clear", x + 0.9f, 2.1f, t);
			c.gclear.GetComponent<BoxCollider2D> ().size = new Vector2 (0.6f, 0.5f);
			Text (go.name + "_clear_text", x + 0.9f, 2.1f, "x", c.gclear.transform);
			c.gclear.SetActive (false);
		}
	}

	// ---- "skin_editor": carousels of bases and skins (tabs), the skin so far, the prices and the pay button

	public static readonly string[] EditorTabs = { "base", "easy", "flags", "premium", "pseudo", "3d" };

	/// <summary>
	/// One MSD is built here and shared by all six tabs. The left and right arrow buttons are also
	/// shared by every tab.
	/// </summary>
	static void Editor () {
		Camera ();
		MSD msd = Msd ();
		Button<but_return> ("back", BackButton.x, BackButton.y, "<");
		GameObject test = Obj ("TestSkin", 0, 3);
		test.AddComponent<SpriteRenderer> ();
		Spr ("1", 0, 3, test.transform); Spr ("back", 0, 3, test.transform); Spr ("forward", 0, 3, test.transform);
		GameObject left = SprBtn ("left", -1.5f, -0.1f, "<").transform.parent.gameObject;
		GameObject right = SprBtn ("right", 1.5f, -0.1f, ">").transform.parent.gameObject;
		// This array is indexed in step with EditorTabs, and "base" maps to etype.main. Both
		// arrays must keep the same length and order, or EditorTabs[i] throws or a tab gets the
		// wrong type.
		manager_skin.etype[] types = { manager_skin.etype.main, manager_skin.etype.easy, manager_skin.etype.flags,
			manager_skin.etype.premium, manager_skin.etype.pseudo, manager_skin.etype.d3D };
		GameObject[] tabs = new GameObject[types.Length];
		for (int i = 0; i < types.Length; i++) {
			// Tab x is 2.5i - 6.25, giving -6.25, -3.75, -1.25, 1.25, 3.75 and 6.25 on the row y =
			// -1.2. The tap zone covers y 0.2..1.8.
			tabs[i] = Btn (EditorTabs[i] + "_tab", 2.5f * i - 6.25f, -1.2f);
			tabs[i].AddComponent<TextMesh> ().text = EditorTabs[i];
			bdselect s = tabs[i].AddComponent<bdselect> ();
			s.type = types[i]; s.spref = skinItem; s.msd = msd; s.baseSp = Blank ();
			s.width = 2; s.offsetY = 2.2f; s.left = left; s.right = right;
			s.tapZone = new Rect (-8.3f, 0.2f, 16.6f, 1.6f);
		}
		red_tabs r = Obj ("red_tabs", 0, -1.7f).AddComponent<red_tabs> ();
		// The tabs are handed over by index, so this depends on the order of types above.
		r.BASE = tabs[0]; r.EASY = tabs[1]; r.FLAGS = tabs[2]; r.PREMIUM = tabs[3]; r.PSEUDO = tabs[4]; r.D3D = tabs[5];
		total_coins_pay p = Obj ("total_coins_pay", 0, -3.2f).AddComponent<total_coins_pay> ();
		// Each price has a label at y -2.8 over a value at y -3.2 that starts at "0". The columns
		// are at x -6, -3.5 and -1, and the pay button is at x 4.
		Text ("base_label", -6, -2.8f, "base"); p.Base = Text ("base_coins", -6, -3.2f, "0");
		Text ("skin_label", -3.5f, -2.8f, "skin"); p.Skin = Text ("skin_coins", -3.5f, -3.2f, "0");
		Text ("total_label", -1, -2.8f, "total"); p.Total = Text ("total_coins", -1, -3.2f, "0");
		p.button_pay = SprBtn ("pay", 4, -3.2f, "pay").transform.parent.gameObject;
	}
}
