/*
 * Tracks a three-round run through the rounds 0, 1 and 2, held in game, and shows it on one
 * card_champ per round plus two card_findMatch cards that show the other bracket's result. Winer
 * prints the finished round's score, marks the win and fills the next bracket card with a random
 * score. For rounds 0 and 1 it then moves on through NextGame, which raises mt.maxGoals, bumps
 * mt.Layerlevel and asks streaming for a new match. After the round-2 win it clears both game
 * modes and shows cubok instead. SetUser and SetConnect read the same game index to fill opponent
 * icons and to settle the bracket card's score into a win.
 */
using UnityEngine;

public class match : MonoBehaviour {

	
	/// <summary>
	/// Card for round 0. Start and SetUser put icons on it, and Score and SetConnState write into
	/// its score text while game is 0.
	/// </summary>
	public card_champ card14;

	public card_champ card12;

	public card_champ card11;


	/// <summary>
	/// Bracket card for round 1. Winer fills it with a random two-goal score after round 0, and
	/// SetConnect completes that score once game is 1.
	/// </summary>
	public card_findMatch f12;

	/// <summary>
	/// Bracket card for round 2, filled after the round-1 win and completed by SetConnect once game
	/// is 2.
	/// </summary>
	public card_findMatch f11;

	/// <summary>
	/// Index of the current round. Start sets it to 0 and NextGame is the only method here that
	/// raises it. Every switch in this class picks the card for 0, 1 or 2 and ignores any other
	/// value.
	/// </summary>
	public int game;

	public bool isWiner;

	public bool isLoser;

	/// <summary>
	/// Trophy object, shown only after the round-2 win.
	/// </summary>
	public GameObject cubok;



	void Start () {
		game = 0;

		if (mt.user1.ico != null)
			card14.user1.sprite = mt.user1.ico;
	}

	public void NextGame()
	{
		// The index is raised before the switch, so the case picked is the round just entered. For
		// example, after round 0 the switch hits case 1, puts the player icon on card12 and sets
		// mt.maxGoals to 4.
		game++;
		
		switch (game)
		{
		case 0:
			if (mt.user2.ico != null)
				card14.user2.sprite = mt.user2.ico;
			break;
			
		case 1:
			if (mt.user1.ico != null)
				card12.user1.sprite = mt.user1.ico;
			mt.maxGoals = 4;
			break;
			
		case 2:
			if (mt.user1.ico != null)
				card11.user1.sprite = mt.user1.ico;
			mt.maxGoals = 5;
			break;
			
		default:
			break;
		}
		
		// Each call moves mt.Layerlevel up one and starts a new match search, whichever round was
		// entered.
		mt.Layerlevel++;
		streaming.FindMatch();
		
		// Fires game1 or game2, because game is at least 1 after the increment and this check
		// keeps it below 3.
		if (game < 3)
			GetComponent<Animator>().SetTrigger("game"+game);
	}

	public void Winer()
	{
		isWiner = true;
		// Score must run before the totals are cleared, because it prints mt.scoreP1:mt.scoreP2
		// onto the current round's card.
		Score();
		mt.scoreP1 = 0;
		mt.scoreP2 = 0;

		print("champ - "+game);
		switch (game)
		{
		case 0:
			card14.win1.SetActive(true);
			// RandomScore still sees game 0 at this point, so f12 gets a two-goal score such as
			// 2:1. SetConnect later turns that into 3:1 when game is 1.
			f12.score.text = RandomScore();
			break;

		case 1:
			card12.win1.SetActive(true);
			f11.score.text = RandomScore();
			break;

		case 2:
			card11.win1.SetActive(true);
			break;

		default:
			break;
		}

		// The round-2 win ends the run: both modes go to none, the trophy appears and no further
		// round is started.
		if (game == 2)
		{  
			GetComponent<Animator>().SetTrigger("game"+game);
			mt.mode = gameModes.emodes.none;
			mt.fmode = gameModes.emodes.none;
			cubok.SetActive(true);
		}

		if (game < 2)
			NextGame();
	}

	string RandomScore()
	{
		// Random.Range with ints excludes its upper bound, so 0 to 4 pick one of five scores on
		// the round's mark (2, 3 or 4). Four of them put exactly one side on the mark, and one is
		// a tie on it, which is the form SetConnect parses.
		string score = "0:2";

		switch (game)
		{
		case 0:
			switch (Random.Range(0,5))
			{
			case 0:
				score = "0:2";
				break;
			case 1:
				score = "1:2";
				break;
			case 2:
				score = "2:2";
				break;
			case 3:
				score = "2:0";
				break;
			case 4:
				score = "2:1";
				break;
			default:
				break;
			}
			break;

		case 1:
			switch (Random.Range(0,5))
			{
			case 0:
				score = "0:3";
				break;
			case 1:
				score = "2:3";
				break;
			case 2:
				score = "3:3";
				break;
			case 3:
				score = "3:0";
				break;
			case 4:
				score = "3:2";
				break;
			default:
				break;
			}
			break;

		case 2:
			switch (Random.Range(0,5))
			{
			case 0:
				score = "0:4";
				break;
			case 1:
				score = "3:4";
				break;
			case 2:
				score = "4:4";
				break;
			case 3:
				score = "4:0";
				break;
			case 4:
				score = "4:3";
				break;
			default:
				break;
			}
			break;

		default:
			break;
		}


		return score;
	}

	public void Loser()
	{
		// Only records the loss; unlike Winer it changes no card and doesn't advance the round.
		isLoser = true;
	}

	public void ResetState()
	{
		// Clears both result flags, which nothing else in this class resets.
		isWiner = false;
		isLoser = false;
	}

	public void Score()
	{
		switch (game)
		{
		case 0:
			card14.score.text = mt.scoreP1+":"+mt.scoreP2;
			break;
			
		case 1:
			card12.score.text = mt.scoreP1+":"+mt.scoreP2;
			break;
			
		case 2:
			card11.score.text = mt.scoreP1+":"+mt.scoreP2;
			break;
			
		default:
			break;
		}
	}

	public void SetConnState(string state)
	{
		// Writes a status string into the same score text that Score uses, so the next Score call
		// replaces it.
		switch (game)
		{
		case 0:
			card14.score.text = state;
			break;
			
		case 1:
			card12.score.text = state;
			break;

		case 2:
			card11.score.text = state;
			break;
			
		default:
			break;
		}
	}

	public void SetConnect()
	{
		// Finishes the bracket game for the current round: the side on the mark goes up one and
		// its win marker turns on. Round 0 has no bracket card and is skipped.
		switch (game)
		{
		case 1:
		{
			// The text must be two integers joined by a colon, as RandomScore writes it, or
			// int.Parse throws. For example, 2:1 becomes 3:1 with win1 on, and 1:2 becomes 1:3
			// with win2 on.
			string[] score = f12.score.text.Split(':');

			int p1 = int.Parse(score[0]);
			int p2 = int.Parse(score[1]);

			if (p1 != p2){
				if (p1 == 2)
				{
					f12.score.text = "3:"+p2;
					f12.win1.SetActive(true);
					
				}
				if (p2 == 2)
				{
					f12.score.text = p1+":3";
					f12.win2.SetActive(true);
				}
			} else {
				// A tie on the mark is settled by a coin toss between the two sides.
				switch (Random.Range(0,2))
				{
				case 0:
					f12.score.text = "3:"+p2;
					f12.win1.SetActive(true);
					break;

				case 1:
					f12.score.text = p1+":3";
					f12.win2.SetActive(true);
					break;

				default:
					f12.score.text = "3:"+p2;
					f12.win1.SetActive(true);
					break;
				}
			}
		}
			break;

		case 2:
		{
			// Same rule one step higher: the side on 3 goes to 4, so 3:2 becomes 4:2.
			string[] score = f11.score.text.Split(':');
			
			int p1 = int.Parse(score[0]);
			int p2 = int.Parse(score[1]);
			
			if (p1 != p2){
				if (p1 == 3)
				{
					f11.score.text = "4:"+p2;
					f11.win1.SetActive(true);
					
				}
				if (p2 == 3)
				{
					f11.score.text = p1+":4";
					f11.win2.SetActive(true);
				}
			} else {

				switch (Random.Range(0,2))
				{
				case 0:
					f11.score.text = "4:"+p2;
					f11.win1.SetActive(true);
					break;
					
				case 1:
					f11.score.text = p1+":4";
					f11.win2.SetActive(true);
					break;
					
				default:
					f11.score.text = "4:"+p2;
					f11.win1.SetActive(true);
					break;
				}
			}
		}
			break;
			
		default:
			break;
		}
	}

	public void SetUser()
	{
		// Fills the round's player icons, using mt.mscript.defSp when the opponent has no icon.
		// The player's own slot keeps its old sprite when mt.user1.ico is null.
		switch (game)
		{
		case 0:
			if (mt.user2.ico != null)
			{
				card14.user2.sprite = mt.user2.ico;
			}
			else
			{
				card14.user2.sprite = mt.mscript.defSp;
			}

			break;
			
		case 1:
			if (mt.user1.ico != null)
			{
				card12.user1.sprite = mt.user1.ico;
			}

			if (mt.user2.ico != null)
			{
				card12.user2.sprite = mt.user2.ico;
			}
			else
			{
				card12.user2.sprite = mt.mscript.defSp;
			}

			// The bracket card also shows the current opponent's icon.
			if (mt.user2.ico != null)
			{
				f12.user.sprite = mt.user2.ico;
			}
			else
			{
				f12.user.sprite = mt.mscript.defSp;
			}
			break;

		case 2:
			if (mt.user1.ico != null)
			{
				card11.user1.sprite = mt.user1.ico;
			}

			if (mt.user2.ico != null)
			{
				card11.user2.sprite = mt.user2.ico;
			}
			else
			{
				card11.user2.sprite = mt.mscript.defSp;
			}

			if (mt.user2.ico != null)
			{
				f11.user.sprite = mt.user2.ico;
			}
			else
			{
				f11.user.sprite = mt.mscript.defSp;
			}
			break;
			
		default:
			break;
		}

		// Invoke finds off by name, so renaming that method silently breaks this call. Three
		// seconds later the whole object is deactivated.
		Invoke("off", 3);
	}

	void off()
	{
		gameObject.SetActive(false);
	}

	void Update () {
	
	}
}
