/*
 * Drives the shop, the skin constructor, the promo codes, the language button and the store
 * through taps on named scene objects, and checks mt.money and the PlayerPrefs keys that the
 * scenes read and write. Dispose restores English as the default language and clears the billing
 * success flag, because tests change both. Text reads the TextMesh of a named object, and
 * EnterCode types a code on the gift keypad one digit at a time before confirming it.
 */
using UnityEngine;
using Xunit;

// Texts, dialogs and promo codes; the shop, the constructor and the store, through the scenes as the example joins them.
public class ShopTests : GameTest {

	public override void Dispose () {
		loc.default_language = SystemLanguage.English;
		billing_manager.isSuccess = false;
		base.Dispose ();
	}

	static string Text (string name) {
		return Obj (name).GetComponent<TextMesh> ().text;
	}

	static void EnterCode (string digits) {
		Tap ("gift");
		// Each digit button is named "b" plus the digit and gets 0.1 seconds; the ok button gets a
		// full second so its answer dialog can appear.
		foreach (char d in digits) Tap ("b" + d, 0.1f);
		Tap ("code_ok", 1f);
	}

	[Fact]
	public void LanguageButtonChangesTheTexts () {
		PlayerPrefs.SetString ("lang", "Eng");
		Load ("main_menu");
		Assert.Equal ("Log in", Text ("login_text"));
		// One tap moves the language from Eng to Cze and rewrites the visible texts; an unknown
		// key comes back unchanged.
		Tap ("lang");
		Assert.Equal ("Cze", PlayerPrefs.GetString ("lang"));
		Assert.Equal ("Přihlásit", Text ("login_text"));
		Assert.Equal ("nosuchkey", loc.get ("nosuchkey"));
	}

	[Fact]
	public void DeletingAConstructedSkinAsksFirst () {
		// Two slots hold skins and slot 1 is selected; deleting slot 2 must leave both the
		// selection and the skin type as they are.
		PlayerPrefs.SetInt ("cardconstruct_2empty", 1);
		PlayerPrefs.SetInt ("cardconstruct_1empty", 1);	// the selected card, worn
		PlayerPrefs.SetString ("selectconscruct", "cardconstruct_1");
		PlayerPrefs.SetString ("type_skin", "flags");
		Load ("patterns_construct");
		Tap ("cardconstruct_2_clear");
		Assert.Contains ("Delete this skin?", Host.ScreenTexts ());
		// The confirmation locks clicks until it is answered; "no" unlocks them and keeps the
		// slot.
		Assert.True (mt.clickLock);
		Tap ("dialog_no");
		Assert.Null (Find<win> ());
		Assert.False (mt.clickLock);
		Assert.Equal (1, PlayerPrefs.GetInt ("cardconstruct_2empty"));
		Tap ("cardconstruct_2_clear");
		// "Yes" gets 1.5 seconds to empty the slot and remove its clear button.
		Tap ("dialog_yes", 1.5f);
		Assert.Equal (0, PlayerPrefs.GetInt ("cardconstruct_2empty"));
		Assert.Null (Obj ("cardconstruct_2_clear"));
		Assert.Equal ("cardconstruct_1", PlayerPrefs.GetString ("selectconscruct"));
		Assert.Equal ("flags", PlayerPrefs.GetString ("type_skin"));
	}

	[Fact]
	public void PromoCodeKnownAddsCoinsWrongChangesNothing () {
		PlayerPrefs.SetString ("lang", "Ger");
		Load ("main_menu");
		// An unknown code leaves money at 0 and opens no dialog; the known one adds 10000 and
		// shows the German acceptance text.
		EnterCode ("1111111");
		Assert.Equal (0, mt.money);
		Assert.Null (Find<win> ());
		EnterCode ("1122222");
		Assert.Equal (10000, mt.money);
		Assert.Contains ("Code akzeptiert!", Host.ScreenTexts ());
		Tap ("dialog_yes");
		Assert.Null (Find<win> ());
	}

	[Fact]
	public void PromoCodeUnlocksTheFlagsAndTheEditor () {
		Load ("main_menu");
		// This code marks flags7 as bought and unlocks the editor, so the shop shows Select on
		// flags0 and has no constructor_locked object.
		EnterCode ("1234321");
		Assert.Equal (1, PlayerPrefs.GetInt ("isBuy-flags7"));
		Tap ("dialog_yes");
		Tap ("shop", 1f);
		Assert.Equal ("Select", Text ("flags0_button_text"));
		Assert.Null (Obj ("constructor_locked"));
	}

	[Fact]
	public void PatternIsBoughtUpgradedSelectedAndWornTooDearKeepsMoney () {
		mt.money = 1000;
		Load ("shop");
		Assert.NotNull (Obj ("constructor_locked"));
		// Starting from 1000, buying premium0 costs 500 and two upgrades bring the money down to
		// 200, with "max" shown. d3D0 then costs more than is left, so nothing changes. Tapping a
		// pattern already bought only selects it, at no cost.
		Tap ("premium0_button");
		Assert.Equal (500, mt.money);
		Assert.Equal (1, PlayerPrefs.GetInt ("isBuy-premium0"));
		Tap ("premium0_button");
		Tap ("premium0_button");
		Assert.Equal (200, mt.money);
		Assert.Equal ("max", Text ("premium0_coins"));
		Tap ("d3D0_button");
		Assert.Equal (200, mt.money);
		Assert.Equal (0, PlayerPrefs.GetInt ("isBuy-d3D0"));
		Tap ("easy0_button");
		Assert.Equal ("easy0", PlayerPrefs.GetString ("active_pattern"));
		Tap ("premium0_button");
		Assert.Equal (200, mt.money);
		Assert.Equal ("premium0", PlayerPrefs.GetString ("active_pattern"));
		// The game scene dresses player1_0 with the first premium skin sprite and the third body
		// sprite.
		Load ("game");
		MSD msd = Find<MSD> ();
		manager_skin chip = Obj ("player1_0").GetComponent<manager_skin> ();
		Assert.Same (msd.PremiumS1[0], chip.skin1.sprite);
		Assert.Same (msd.mainSp[2], chip.body.sprite);
	}

	[Fact]
	public void TabsSwitchCarouselsAndTheGameUsesTheBoughtField () {
		mt.money = 1000;
		Load ("shop");
		Assert.Null (Obj ("field_1_button"));
		Tap ("fields");
		Assert.Null (Obj ("premium0_button"));
		GameObject card = Obj ("field_2");
		card.AddComponent<BoxCollider2D> ();	// the card itself takes the tap (the scene gives it no collider)
		Host.Tap (card.transform.position);
		Host.Run (0.5f);
		Assert.Equal (0, card.transform.position.x, 1);	// scrolled to the middle
		// Buying the second field takes 1000 down to 700, and the game scene then shows that
		// field's sprite.
		Tap ("field_1_button");
		Assert.Equal (700, mt.money);
		Load ("game");
		Assert.Same (Find<manager_fields> ().fields[1], Obj ("field").GetComponent<SpriteRenderer> ().sprite);
	}

	[Fact]
	public void ConstructorChargesBaseAndSkinAndSelectsTheCard () {
		mt.money = 1000;
		Load ("patterns_construct");
		// Slot 1 opens skin_editor; "right" picks base 1 and the flags tab brings the total to
		// 300. Paying charges that amount and returns with the slot selected and its clear button
		// shown.
		Tap ("cardconstruct_1");
		Assert.Equal ("skin_editor", Application.loadedLevelName);
		Tap ("right");
		Tap ("flags_tab");
		Assert.Equal ("300", Text ("total_coins"));
		Tap ("pay");
		Assert.Equal ("patterns_construct", Application.loadedLevelName);
		Assert.Equal (700, mt.money);
		Assert.Equal ("flags", PlayerPrefs.GetString ("typecardconstruct_1"));
		Assert.Equal (1, PlayerPrefs.GetInt ("numbasecardconstruct_1"));
		Assert.Equal ("cardconstruct_1", PlayerPrefs.GetString ("selectconscruct"));
		Assert.NotNull (Obj ("cardconstruct_1_clear"));
	}

	[Fact]
	public void StoreAnswersUnpaidAndGrantsNothing () {
		// Half a second after logo, billing reports success. Store purchases are then logged as
		// not paid, nothing is marked bought and money stays the same.
		Load ("logo");
		Host.Run (0.5f);
		Assert.True (billing_manager.isSuccess);
		int money = mt.money;
		Tap ("shop", 1f);
		Tap ("inapp_flags_button");
		Tap ("inapp_startup_button");
		Assert.Contains ("[store] purchase flags: not paid", Log.ToString ());
		Assert.Contains ("[store] purchase startup: not paid", Log.ToString ());
		Assert.Equal (0, PlayerPrefs.GetInt ("isBuy-flags0"));
		Assert.Equal (money, mt.money);
	}
}
