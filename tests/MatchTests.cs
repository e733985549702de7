using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// Menu navigation and the local match (AI and two players), through the scenes as the example joins them.
public class MatchTests : GameTest {

	[Fact]
	public void MenuButtonRecordsHistoryAndBackReturnsAlongIt () {
		Load ("main_menu");
		Tap ("stats");
		Assert.Equal ("stats", Application.loadedLevelName);
		// Opening a scene from the menu records the scene left; back pops it, leaving the list
		// empty.
		Assert.Equal (new[] { "main_menu" }, mt.sreturn);
		Tap ("back");
		Assert.Equal ("main_menu", Application.loadedLevelName);
		Assert.Empty (mt.sreturn);

		// one recorded scene that is not the menu: back goes to it
		Load ("patterns_construct");
		Tap ("cardconstruct_1");
		Assert.Equal (new[] { "patterns_construct" }, mt.sreturn);
		Tap ("back");
		Assert.Equal ("patterns_construct", Application.loadedLevelName);
	}

	static void StartMode (string mode) {
		// 100 coins so the bid can be paid; the AI match below sees 50 left after the start.
		mt.money = 100;
		Load ("main_menu");
		Tap ("mode_" + mode + "_button");
		Host.Run (0.5f);
		Assert.Equal ("game", Application.loadedLevelName);
	}

	// runs frames until the condition holds (or fails after the given game time)
	static void RunUntil (Func<bool> done, float seconds = 20f) {
		// Counts game time in FrameTime steps, not real time; the final assert turns a timeout
		// into a test failure.
		for (float t = 0; t < seconds && !done (); t += Host.FrameTime) Host.Step ();
		Assert.True (done ());
	}

	/// <summary>
	/// The drag goes from the chip's centre by back, and the chip is shot the opposite way, as from
	/// a slingshot.
	/// </summary>
	static void Kick (GameObject chip, Vector2 back, float hold = 0) {
		Vector2 p = chip.transform.position;
		Host.Drag (p, p + back, hold);
	}

	[Fact]
	public void FullStretchHeldThreeSecondsIsTheMegaShot () {
		float[] speed = new float[2];
		// Two fresh games with the same stretch, held 0 and then 3.5 seconds; only the hold
		// differs.
		for (int i = 0; i < 2; i++) {
			StartMode ("twoplayers");
			GameObject c = Obj (mt.player + "_0");	// the side on the move
			Kick (c, new Vector2 (0, 2.2f), i * 3.5f);
			Host.Step ();
			speed[i] = c.GetComponent<Rigidbody2D> ().velocity.magnitude;
		}
		// The message gives both speeds when the 20% margin is missed.
		Assert.True (speed[1] > speed[0] * 1.2f, speed[0] + " then " + speed[1]);
	}

	[Fact]
	public void DoubleTapKicksTheChipTheOtherWayRoundIntoTheBall () {
		StartMode ("ai");
		GameObject c = Obj ("player1_0");
		Vector2 p = c.transform.position;
		// The tap before the drag makes it a double tap, so the chip goes the same way as the
		// drag.
		Host.Tap (p);
		Kick (c, new Vector2 (1.4f, 0));	// towards the ball
		Host.Run (1);
		Assert.True (c.transform.position.x > p.x + 2);
		Assert.True (Obj ("ball").transform.position.x > 2);
	}

	// player 1, on the move, puts the ball before the right goal and shoots it in
	static void ShootIntoGoal (string chip) {
		// Waits until player 1 has the move and nothing is moving and no goal is being shown.
		RunUntil (() => mt.player == mt.eplayer.player1 && !mt.kick && !mt.findVel && !mt.mscript.goal, 40);
		GameObject c = Obj (chip);
		// Moves player 2's chips out of the shot's line: two at y 3 and two at y -3.
		for (int i = 0; i < 4; i++) Obj ("player2_" + i).transform.position = new Vector3 (1f + 1.5f * i, i < 2 ? 3f : -3f);
		Obj ("ball").transform.position = new Vector3 (6f, 0);
		// Chip at x 4.5, ball at x 6, both on y 0, so a kick towards +x sends the ball at the
		// right goal.
		c.transform.position = new Vector3 (4.5f, 0);
		Host.Step ();
		Kick (c, new Vector2 (-1.8f, 0));
		RunUntil (() => mt.mscript.goal, 5);
		// Leaves time for the goal sequence to end before the next move.
		Host.Run (4.5f);
	}

	[Fact]
	public void AiMatchKicksPassesTurnsScoresAndEnds () {
		StartMode ("ai");
		Assert.Equal (gameModes.emodes.ai, mt.mode);
		Assert.Equal (50, mt.money);
		Assert.Equal (mt.eplayer.player1, mt.player);

		// idle on the move: the hint hand shows
		Host.Run (11f);
		Assert.True (Obj ("hand").activeSelf);

		// a drag under 0.6 kicks nothing; a longer one kicks harder
		GameObject chip = Obj ("player1_0");
		// A drag length of 0.4 is under the 0.6 limit, so countkick stays 0.
		Kick (chip, new Vector2 (-0.4f, 0));
		Assert.Equal (0, mt.countkick);
		Kick (chip, new Vector2 (-1.0f, 0));
		float slow = chip.GetComponent<Rigidbody2D> ().velocity.magnitude;
		Assert.True (slow > 0);
		Assert.Equal (1, mt.countkick);

		// when everything stops the AI has the move, kicks back and gives it back
		RunUntil (() => mt.player == mt.eplayer.player2);
		RunUntil (() => mt.countkick == 2);
		RunUntil (() => mt.player == mt.eplayer.player1);

		GameObject chip2 = Obj ("player1_1");
		Kick (chip2, new Vector2 (-2f, 0));
		Assert.True (chip2.GetComponent<Rigidbody2D> ().velocity.magnitude > slow);

		// a chip pushed into a goal area is set back on the field
		RunUntil (() => mt.player == mt.eplayer.player2);
		RunUntil (() => mt.player == mt.eplayer.player1 && !mt.findVel, 40);
		GameObject inGoal = Obj ("player1_2");
		// x -7.5 lies inside the left goal area; the chip must come back out past |y| 1.7 or x
		// -6.5 within 3 seconds.
		inGoal.transform.position = new Vector3 (-7.5f, 0);
		RunUntil (() => Mathf.Abs (inGoal.transform.position.y) > 1.7f || inGoal.transform.position.x > -6.5f, 3);

		// a goal counts after more than one kick, else it is a foul; the first side to three wins, the winner twice the bid
		while (mt.scoreP1 < 3 && mt.scoreP2 < 3) {
			RunUntil (() => mt.player == mt.eplayer.player1 && !mt.kick && !mt.findVel && !mt.mscript.goal, 40);
			int before = mt.scoreP1;
			// countkick is read before the shot: if nobody kicked earlier in the match, this goal
			// is a foul.
			bool counts = mt.countkick > 0;
			ShootIntoGoal ("player1_3");
			Assert.Equal (counts ? before + 1 : before, mt.scoreP1);
			// Checked only before the third goal, as the end screen follows it.
			if (mt.scoreP1 < 3) Assert.Equal (mt.scoreP1 + ":" + mt.scoreP2, Obj ("score").GetComponent<TextMesh> ().text);
		}
		Assert.True (Obj ("endlevel").activeSelf);
		Assert.Equal (loc.get ("winner"), Obj ("end_title").GetComponent<TextMesh> ().text);
		// Worked number: 100 - 50 bid = 50 at the start, plus twice the bid, 100, gives 150.
		Assert.Equal (150, mt.money);
		Assert.Equal (1, PlayerPrefs.GetInt ("win"));
		// fwin counts only a win where the opponent scored nothing.
		Assert.Equal (mt.scoreP2 == 0 ? 1 : 0, PlayerPrefs.GetInt ("fwin"));
		Assert.Equal (3, PlayerPrefs.GetInt ("goals"));
		Assert.Equal (1, PlayerPrefs.GetInt ("gameplayes"));
		Assert.True (PlayerPrefs.GetInt ("total_exp") > 0);

		// The interstitial shows only on leaving the end screen, not when it opens.
		Assert.DoesNotContain ("[ad] interstitial", Log.ToString ());
		Tap ("end_back");
		Assert.Contains ("[ad] interstitial", Log.ToString ());
		Assert.Equal ("main_menu", Application.loadedLevelName);
	}

	[Fact]
	public void FirstKickIntoGoalIsAFoulAndTurnTimeRunsOut () {
		StartMode ("ai");
		ShootIntoGoal ("player1_0");
		Assert.Equal (0, mt.scoreP1);
		Assert.Equal (mt.eplayer.player2, mt.player);
		RunUntil (() => mt.player == mt.eplayer.player1, 40);

		// left idle, the 30 seconds pass the move
		Host.Run (31f);
		Assert.Equal (mt.eplayer.player2, mt.player);
	}

	[Fact]
	public void TwoPlayersAlternateControl () {
		StartMode ("twoplayers");
		Assert.NotEqual (mt.eplayer.none, mt.player);
		for (int turn = 0; turn < 2; turn++) {
			mt.eplayer side = mt.player;
			string other = side == mt.eplayer.player1 ? "player2_0" : "player1_0";
			Kick (Obj (other), new Vector2 (0, 1.5f));
			// A kick on the side without the move leaves countkick unchanged at turn.
			Assert.Equal (turn, mt.countkick);	// the side without the move cannot kick
			// Player 1 kicks towards -x and player 2 towards +x, so each drag sends its chip
			// towards the other half.
			float dir = side == mt.eplayer.player1 ? -1 : 1;
			Kick (Obj (side + "_0"), new Vector2 (1.5f * dir, 0));
			Assert.Equal (turn + 1, mt.countkick);
			RunUntil (() => mt.player != side);
		}
	}

	[Fact]
	public void ChipsTakeTheirFormationOnACommaDecimalDevice () {
		CultureInfo was = CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, so any number the formation parses by current
		// culture would go wrong here.
		CultureInfo.CurrentCulture = new CultureInfo ("de-DE");
		// The culture matters only while the game loads; it is restored at once, as it is
		// process-wide and would leak into later tests.
		try { StartMode ("ai"); } finally { CultureInfo.CurrentCulture = was; }
		for (int i = 0; i < 4; i++) {
			Assert.InRange (At ("player1_" + i).x, -8f, 0f);
			Assert.InRange (At ("player2_" + i).x, 0f, 8f);
		}
	}

	[Fact]
	public void AiSeesTheBankShotOffTheBorderIntoTheBall () {
		StartMode ("ai");
		for (int i = 0; i < 4; i++) {
			Obj ("player1_" + i).transform.position = new Vector3 (-1f - 1.5f * i, 3f);
			Obj ("player2_" + i).transform.position = new Vector3 (7.3f - 0.6f * i, 3.2f);
		}
		Obj ("player2_0").transform.position = new Vector3 (6f, -1.5f);
		Obj ("ball").transform.position = new Vector3 (-4.5f, -1.8f);
		// One step lets physics take the new positions before the AI plans its move.
		Host.Step ();
		mt.mscript.Turn ();	// the move passes to the AI
		Host.Step ();
		// player2_0 off the bottom border into the ball, the ball into the left goal
		Assert.Contains (Find<AI> ().kicks, k => k.obj.name == "player2_0" && k.level == 8);
	}

	[Fact]
	public void TypeWithNoTextIsABadCommand () {
		TextReader input = Console.In; TextWriter output = Console.Out;
		StringWriter o = new StringWriter ();
		// The script is read by the program's own entry point; "type" with nothing after it must
		// be refused.
		Console.SetIn (new StringReader ("wait 1\ntap -2.5 -3\nwait 0.5\ntap 5 -3.5\nwait 0.5\ntype\n"));
		Console.SetOut (o);
		// Console In and Out are global, so both are put back even if the run throws.
		try { typeof (Scenes).Assembly.EntryPoint.Invoke (null, new object[] { new string[0] }); } finally { Console.SetIn (input); Console.SetOut (output); }
		Assert.Contains ("[scene] find_friends", o.ToString ());
		Assert.Contains ("bad command: type", o.ToString ());
	}
}
