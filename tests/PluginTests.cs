/*
 * Each test loads a scene, taps through the game's interface and checks what the Google Play,
 * Chartboost and Facebook plugin classes record (dismissed invitations, the current room, a cached
 * reward, logged requests), along with money and PlayerPrefs. The constructor zeroes the cached
 * reward, so the reward offer appears only in the test that sets one. Frames advance through
 * Host.Run or the waits given to Tap, and results are read from the static game state in mt and
 * the lobby's status text.
 */
using System.Linq;
using System.Threading;
using ChartboostSDK;
using UnityEngine;
using Xunit;

// Google Play friend games and invitations; ads, exit, Facebook and rating.
public class PluginTests : GameTest {

	public PluginTests () {
		// Zero means no rewarded video is cached, so the reward button stays hidden unless a test
		// sets a value before loading main_menu.
		Chartboost.rewardedVideo = 0;
	}

	/// <summary>
	/// Needs mt.mscript, which these tests read only after the game scene has loaded.
	/// </summary>
	static string LobbyState () {
		return mt.mscript.lobb.state.text;
	}

	[Fact]
	public void InvitationIsDismissedOnNoAndJoinedOnYes () {
		Load ("logo");
		Assert.True (mt.online);
		// The invitation opens a win dialog naming its sender; "no" records its id as dismissed
		// and leaves the player in main_menu.
		GooglePlayInvitationManager.Deliver ("inv1", "Bob");
		Assert.Contains ("Bob", Find<win> ().text.text);
		Tap ("dialog_no");
		Assert.Equal ("inv1", GooglePlayRTM.instance.dismissed.Single ());
		Assert.Equal ("main_menu", Application.loadedLevelName);

		GooglePlayInvitationManager.Deliver ("inv2", "Bob");
		// The one-second wait lets the scene change to game; the accepted invitation's id becomes
		// the current room.
		Tap ("dialog_yes", 1);
		Assert.Equal ("game", Application.loadedLevelName);
		Assert.Equal (gameModes.emodes.friend, mt.mode);
		Assert.Equal ("inv2", GooglePlayRTM.instance.currentRoom.id);
		Assert.Equal (loc.get ("connection"), LobbyState ());
	}

	[Fact]
	public void FriendButtonOpensTheInvitationBoxThenTheGameWaitingForTheFriend () {
		Load ("logo");
		Host.Tap (Scenes.FriendButton);
		Host.Run (1);
		Assert.Equal ("game", Application.loadedLevelName);
		Assert.Equal (gameModes.emodes.friend, mt.mode);
		// With nobody joining, the room keeps its inviting status.
		Assert.Equal (GP_RTM_RoomStatus.ROOM_STATUS_INVITING, GooglePlayRTM.instance.currentRoom.status);
		Assert.Equal (loc.get ("waitfriend"), LobbyState ());
		// Thirty more seconds of waiting replace the waitfriend text with a fixed long-wait text.
		Host.Run (30);
		Assert.Equal ("Долгое ожидание", LobbyState ());
	}

	[Fact]
	public void RewardedVideoIsOfferedOnlyWhenCachedAndPaysItsRewardOnce () {
		Load ("main_menu");
		Assert.False (Obj ("money_panel").GetComponent<money_panel> ().rewardButton.activeSelf);

		Chartboost.rewardedVideo = 150;
		Load ("main_menu");
		// One tap pays 150 into both mt.money and the saved money key; after a reload the button
		// is hidden again, so the reward is paid once.
		Host.Tap (Scenes.RewardButton);
		Assert.Equal (150, mt.money);
		Assert.Equal (150, PlayerPrefs.GetInt ("money"));
		Load ("main_menu");
		Assert.False (Obj ("money_panel").GetComponent<money_panel> ().rewardButton.activeSelf);	// used up
	}

	[Fact]
	public void ExitShowsThePromoPanelInExitFormAndAnAdAndItsButtonQuits () {
		Load ("main_menu");
		valratia v = Find<valratia> ();
		Host.Tap (Scenes.ExitButton);
		// Exit replaces the main camera with the promo panel's camera, logs an interstitial ad and
		// gives the centre icon the panel's exit sprite.
		Assert.Null (Obj ("Main Camera"));
		Assert.Same (v.GetComponent<Camera> (), Camera.main);
		Assert.Contains ("[ad] interstitial", Log.ToString ());
		Assert.Same (v.exit_ico, GameObject.Find ("obv_play").GetComponent<SpriteRenderer> ().sprite);
		Host.Run (1);
		// A tap 1.5 units above the icon must not quit; only the tap on obv_play itself does.
		Host.Tap (At ("obv_play") + new Vector2 (0, 1.5f));
		Assert.False (Host.QuitRequested);
		Host.Tap (At ("obv_play"));
		Assert.True (Host.QuitRequested);
	}

	[Fact]
	public void PromoPanelFillsWithoutABannerAndFollowsTheScreenOrientation () {
		Load ("main_menu");
		valratia v = Find<valratia> ();
		v.advgame = new valratia.advgames[3];	// as the config gives it: new games, none with the banner flag
		for (int i = 0; i < 3; i++) { v.advgame[i].id = i + 1; v.advgame[i].cat = "new"; v.advgame[i].ganre = "all"; v.advgame[i].show = true; }
		// Frames run on a background thread with a five-second Join, so a panel that never
		// finishes filling fails the test instead of blocking it.
		Thread frames = new Thread (() => Host.Run (0.1f)) { IsBackground = true };
		frames.Start ();
		Assert.True (frames.Join (5000), "the panel hangs");
		Assert.NotNull (Obj ("1_adv"));
		// Portrait must show Port and hide Lands; finally puts landscape back for the tests that
		// follow.
		Screen.orientation = ScreenOrientation.Portrait;
		try {
			Host.Run (0.1f);
			Assert.True (v.Port.activeSelf && !v.Lands.activeSelf);
		} finally { Screen.orientation = ScreenOrientation.LandscapeLeft; }
	}

	[Fact]
	public void FacebookFriendsAreListedAndAnInvitedFriendPaysTheBonusOnce () {
		mt.provider = "fb";
		// This test loads no logo scene, so a fox component is added by hand before fbfriends.
		new GameObject ("fox").AddComponent<fox> ();
		SPFacebook.instance.inviteRecipients.Add ("7");
		Load ("fbfriends");
		Tap ("fb_invite_button");
		// An invited recipient is saved as "fb_id", the Facebook id and a comma.
		Assert.Equal ("fb_id7,", PlayerPrefs.GetString ("ivite_friends"));

		SPFacebook.instance.friendsList.Add (new FacebookUserInfo ("7", "Ann Lee"));
		// Once the invited id appears among the friends, this load pays the 500 bonus, clears
		// ivite_friends and splits the name onto two lines.
		Load ("fbfriends");
		friend_card card = Object.FindObjectsOfType<friend_card> ().Single (c => c.id == "fb_id7");
		Assert.Equal ("Ann\nLee", card.NamePlayer.text);
		Assert.Equal (500, mt.money);
		Assert.Equal ("", PlayerPrefs.GetString ("ivite_friends"));
		Assert.Null (Obj ("dialog_no"));	// the bonus comes in the "ok" dialog: one button, and it closes it
		Tap ("dialog_yes");
		Assert.Null (Find<win> ());

		Host.Run (0.5f);
		Host.Tap (card.button.transform.position);
		Assert.Contains ("[facebook] request to 7", Log.ToString ());

		Load ("fbfriends");
		// With the list cleared, a second load pays nothing more.
		Assert.Equal (500, mt.money);
	}

	[Fact]
	public void RateDialogAppearsAfterTheSecondWin () {
		for (int game = 1; game <= 2; game++) {
			Assert.Null (Find<win> ());
			mt.mode = gameModes.emodes.ai;
			mt.maxGoals = 1;
			Load ("game");
			// One goal wins the AI match; 4.5 seconds of frames let the end screen show "winner"
			// before the next round.
			mt.countkick = 2;
			mt.mscript.SetGoal (mt.eplayer.player1, true);
			Host.Run (4.5f);
			Assert.Equal (loc.get ("winner"), mt.mscript.EndLevel.text.text);
		}
		// After the second win the rate dialog appears, and its yes button opens the market
		// address.
		Assert.Equal (loc.get ("ratemedialog"), Find<win> ().text.text);
		Tap ("dialog_yes");
		Assert.Equal (Scenes.Market, Host.LastUrl);
	}
}
