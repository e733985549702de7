/*
 * Runs one match scene. Start sets up the players and takes the bid according to mt.mode, and Kick
 * marks a shot. Update watches every id_stream body and passes the turn once all of them have come
 * to rest. SetGoal, SetAnimPos, SetBallPos and ExitGoal stage each goal through timed Invoke
 * calls, and ExitGoal then checks whether the match is over. Turn state sits in static mt fields
 * that other scripts share, mainly mt.player, mt.kick, mt.motion and the scores. A turn ends in a
 * fixed order: Kick sets mt.kick, Update sets mt.motion once something moves, and the switch
 * happens on the first frame where nothing moves, no goal is pending, Grid is empty and no fishka
 * is animating.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine.UI;

public class main : MonoBehaviour {
	
	public id_stream[] gos;
	public fishka[] fos;
	public GameObject ball;
	/// <summary>
	/// True from SetGoal until ExitGoal runs four seconds later; while it is set, Update never ends
	/// a turn.
	/// </summary>
	public bool goal;
	/// <summary>
	/// Set by SetGoal for the side that conceded; ExitGoal gives that side the restart and then
	/// clears both flags.
	/// </summary>
	private bool p1;
	private bool p2;
	
	public TextMesh score;
	public Sprite defSp;
	public Sprite AiSp;
	public SpriteRenderer userIco1;
	public SpriteRenderer userIco2;
	public Animator animUserIco1;
	public Animator animUserIco2;
	public TextMesh userName1;
	public TextMesh userName2;
	public TextMesh userLevel1;
	public TextMesh userLevel2;
	public Animator time1;
	public Animator time2;
	public Animator AnimGoal;
	public Animator AnimFoul;
	public Animator AnimFXGoal1;
	public Animator AnimFXGoal2;
	public Animator LineFX;
	public GameObject FXGoal1;
	public GameObject FXGoal2;
	public mt.eplayer Cplayer;
	/// <summary>
	/// Points already claimed by SetToPosFree, so two pieces never get the same spot; while it
	/// holds any point, Update does not end a turn.
	/// </summary>
	public List<Vector2> Grid;
	public lobby lobb;
	public match matc;
	/// <summary>
	/// Cached copy of mt.maxGoals, so the info text is rebuilt only when that value changes.
	/// </summary>
	public int maxgoal = 3;
	public endlevel EndLevel;
	/// <summary>
	/// Counts Revans calls; a rematch starts on the second one.
	/// </summary>
	public int revans;

	public bool startgame;
	public bool endgame;
	/// <summary>
	/// Time.time deadline set 30 seconds after each turn start; once it passes, Update calls Turn
	/// on the timer component.
	/// </summary>
	private float timeTurn;
	public TextMesh debug;
	public mini_skin mini_skin1;
	public mini_skin mini_skin2;
	public TextMesh info;
	public chatsystem chat;
	public AudioClip sound_end_round;
	public AudioClip[] sound_kick;
	/// <summary>
	/// Per-axis speed below which Update zeroes a body's velocity every frame.
	/// </summary>
	public float noiseGate;
	// Use this for initialization
	void Start () {
		// Shared turn state is reset first so nothing carries over from a previous scene; the
		// modes below that start at once set mt.player again.
		mt.AI			= false;
		mt.player		= mt.eplayer.none;
		mt.LoadUserStat();
		mt.mscript		= GetComponent<main>();
		// Collected once here, so objects created after Start are not in these arrays.
		gos 			= FindObjectsOfType<id_stream>();
		fos 			= FindObjectsOfType<fishka>();
		
		// The name replaces the scene text only when it is non-empty; the level is always written.
		if(mt.user1.name!=string.Empty){
			userName1.text = mt.user1.name;
		}
		userLevel1.text = mt.user1.level.ToString();
		
		if(mt.user1.ico!=null){
			userIco1.sprite = mt.user1.ico;
		}
		Grid 	= new List<Vector2>();
		mt.scoreP1  = 0;
		mt.scoreP2  = 0;
		// fmode keeps the starting mode, because ExitGoal restores mt.mode from it and SetIco2
		// checks both values.
		mt.fmode=mt.mode;
		if(mt.mode == gameModes.emodes.blitz){
			lobb.gameObject.SetActive(true);
			streaming.FindMatch();
		}
		if(mt.mode == gameModes.emodes.friend){
			lobb.gameObject.SetActive(true);
		}
		
		// Play against the bot: player1 always opens, the bid is taken now, and the game starts
		// without a lobby.
		if(mt.mode == gameModes.emodes.ai){
			GetComponent<AI>().enabled = true;
			mt.player = mt.eplayer.player1;
			userLevel2.text	= "AI";
			mt.user2.id		= "bot";
			AITWO();
			mt.RemoveMoney(mt.bid);
			startgame = true;
		}
		if(mt.mode == gameModes.emodes.champ){
			matc.gameObject.SetActive(true);
			streaming.FindMatch();
		}
		if(mt.mode	== gameModes.emodes.twoplayers){
			// Integer Random.Range excludes its upper bound, so this yields 0 or 1 and either side
			// opens with equal chance.
			switch(Random.Range(0,2)){
			case 0:
				mt.player  = mt.eplayer.player1;
				break;
			case 1:
				mt.player  = mt.eplayer.player2;
				break;
			}
			AITWO();
			mt.RemoveMoney(mt.bid);
			mt.user2.id	= "bot";
			startgame	= true;
		}
		
		// In blitz, friend and champ mode mt.player is still none here, so both icons go idle.
		setAnimUserState(mt.player);
		
		mini_skin1.SetSkin(PlayerPrefs.GetString("type_skin"),PlayerPrefs.GetInt("num_skin"));
		mt.countkick	= 0;

		maxgoal 	=	mt.maxGoals;
		info.text	= "goals:"+maxgoal;
	}
	
	public void Revans()
	{
		// Each call counts once; on the second call the score is reset to 0:0, mt.revPlayer (saved
		// by ExitGoal) opens, and the bid is taken again.
		revans++;
		if(revans >= 2)
		{
			EndLevel.gameObject.SetActive(false);
			mt.scoreP1	= 0;
			mt.scoreP2	= 0;
			mt.player	= mt.revPlayer;
			setAnimUserState(mt.player);
			revans		= 0;
			endgame		= false;
			mt.RemoveMoney(mt.bid);
			ads.counter = 0;
		}
	}

	/// <summary>
	/// player1 and player2 restart the 30-second deadline; none leaves it unchanged.
	/// </summary>
	public void setAnimUserState(mt.eplayer animPlayer){
		if(animPlayer == mt.eplayer.player1){
			animUserIco1.SetTrigger("active");
			animUserIco2.SetTrigger("inactive");
			time1.SetTrigger("on");
			time2.SetTrigger("off");
			timeTurn = Time.time + 30;
			LineFX.SetTrigger("player1");
		}
		if(animPlayer == mt.eplayer.player2){
			animUserIco2.SetTrigger("active");
			animUserIco1.SetTrigger("inactive");
			time2.SetTrigger("on");
			time1.SetTrigger("off");
			timeTurn = Time.time + 30;
			LineFX.SetTrigger("player2");
		}
		if(animPlayer == mt.eplayer.none){
			animUserIco2.SetTrigger("idle");
			animUserIco1.SetTrigger("idle");
			time1.SetTrigger("off");
			time2.SetTrigger("off");
		}
		// Runs on every call, so no arrow or selection carries into the next turn.
		foreach(var m in gos){
			if(m.GetComponent<fishka>()!=null){
				m.GetComponent<fishka>().arrow.SetActive(false);
				m.GetComponent<fishka>().selected=false;
			}
		}
	}
	
	public void Kick(){
		if(sound_kick.Length > 0)
		{
			// Integer Random.Range excludes its upper bound, so any clip in the array can play.
			AudioSource.PlayClipAtPoint(sound_kick[Random.Range(0,sound_kick.Length)],Vector3.zero,0.3f);
		}
		   // Update sets mt.motion only while this is set, so a turn ends only after a kick.
		   mt.kick = true;
		if(mt.player == mt.eplayer.player1){
			time1.SetTrigger("off");
		}
		if(mt.player == mt.eplayer.player2)
		{
			time2.SetTrigger("off");
		}
		// SetGoal counts a goal only when this exceeds 1; ExitGoal resets it.
		mt.countkick++;
		foreach(var m in gos){
			m.GetComponent<Animator>().enabled=true;
			m.GetComponent<Animator>().SetBool("mega",false);
		}
	}
	
	/// <summary>
	/// Swaps player1 and player2 (none stays none) and clears kick, motion and findVel, so Update
	/// does not switch the turn again for the same shot.
	/// </summary>
	public void Turn(){
		if(debug!=null){
			lock(debug){
				debug.text +="Получен переход из сети \n";
			}
		}
		   if(mt.player == mt.eplayer.player1){
			mt.player = mt.eplayer.player2;
		}else{
			if(mt.player == mt.eplayer.player2){
				mt.player = mt.eplayer.player1;
			}
		}
		mt.mscript.setAnimUserState(mt.player);
		mt.kick			= false;
		mt.motion		= false;
		mt.findVel 		= false;
		timeTurn		= Time.time + 30;
	}
	
	/// <summary>
	/// Candidates lie on a 0.2-unit grid with y running from 2 down towards -3.4 in each column. A
	/// left scan starts at x -7.5 and moves right; a right scan starts at 7.5 and moves left. A
	/// point is free when a 0.6-radius circle touches no border, ball, Player, vorota1 or vorota2
	/// collider and Grid does not already hold it. For example, if (-7.5, 2) is blocked, (-7.5,
	/// 1.8) is tried next.
	/// </summary>
	public void SetToPosFree(GameObject obj, bool left, bool right){
		 	if(left){
				for(float i=-7.5f;i<7.5f;i+=0.2f){
					for(float j=2f;j>-3.4f;j-=0.2f){
						Vector2 v = new Vector2(i,j);
						RaycastHit2D[] hits = Physics2D.CircleCastAll(v, 0.6f, Vector3.forward);
						bool	occupied	= false;
						foreach(var m in hits){
							if(m.collider!=null){
								if(m.collider.tag=="border" || m.collider.tag == "ball" || m.collider.tag=="Player" || m.collider.tag =="vorota1" || m.collider.tag == "vorota2"){
									occupied=true;
								}
							}
						}
						foreach(Vector2 p in Grid){
							if(p == v){
								occupied=true;
							}
						}
						if(!occupied){
							fishka	f = obj.GetComponent<fishka>();
							// A piece whose newPos is already set is not placed again, so when
							// both flags are true the right scan skips a piece the left scan
							// already placed.
							if(f.newPos==Vector2.zero){
							Grid.Add(v);
							f.newPos = v;
							obj.GetComponent<Animator>().SetTrigger("on");
							streaming.AddActionTeleport(f.id,v); 
							}
							// break leaves only the column loop; later columns may still find free
							// points, but since newPos is now set, none of them is taken.
							break;
						}
					}
				}
			}
			if(right){
				for(float i=7.5f;i>-7.5f;i-=0.2f){
					for(float j=2f;j>-3.4f;j-=0.2f){
						Vector2 v = new Vector2(i,j);
						RaycastHit2D[] hits = Physics2D.CircleCastAll(v, 0.6f, Vector3.forward);
						bool	occupied=false;
						foreach(var m in hits){
							if(m.collider!=null){
								if(m.collider.tag=="border" ||  m.collider.tag == "ball" || m.collider.tag=="Player" || m.collider.tag =="vorota1" || m.collider.tag == "vorota2"){
									occupied=true;
								}
							}
						}
						foreach(Vector2 p in Grid){
							if(p == v ){
								occupied=true;
							}
						}
						if(!occupied){
							fishka	f = obj.GetComponent<fishka>();
							if(f.newPos==Vector2.zero){
							Grid.Add(v);
							f.newPos = v;
							obj.GetComponent<Animator>().SetTrigger("on");
							streaming.AddActionTeleport(f.id,v);
							}
							break;
						}
					}
				}
			}
	}
	// Update is called once per frame
	void Update () {
			   Cplayer		= mt.player;

		if(maxgoal!=mt.maxGoals){
			maxgoal 	=	mt.maxGoals;
			info.text	= "goals:"+maxgoal;
		}
		
		// Rebuilt each frame: true if any body moves faster than 0.005 on either axis.
		mt.findVel = false;
		bool findAnim = false;
		if(mt.player!=mt.eplayer.none){
			foreach(var m in gos){
				// Absolute value per axis; for example, velocity (-0.01, 0) gives vx 0.01, which
				// counts as moving.
				Vector2 v = m.rigidbody2D.velocity;
				float vx = v.x;
				if(vx < 0){
					vx = vx * -1;
				}
				float vy = v.y;
				if(vy < 0){
					vy	 = vy * -1;
				}
				if(vx > 0.005f || vy > 0.005f)
				{
					mt.findVel 	= true;
					// motion latches only after a kick, so movement from other causes does not end
					// a turn.
					if(mt.kick){
						mt.motion	= true;
					}
				}
				// Drift below noiseGate is cut to zero so that bodies actually come to rest.
				if(vx < noiseGate && vy < noiseGate){
					m.rigidbody2D.velocity =Vector2.zero;
					m.rigidbody2D.angularVelocity =0;
				}
			}
			foreach(var m in fos){
				if(m.inIsAnim)
				{
					findAnim = true;
				}
			}
		}
		
		// The local player1 ends its own turn, and the switch is sent over the network. This
		// clears motion, so the block below does not also fire in the same frame.
		if(!mt.findVel && mt.motion && !goal && Grid.Count == 0 && !findAnim && mt.player == mt.eplayer.player1){ 
			   mt.motion = false;
			   mt.kick = false;
			   if(mt.player!=mt.eplayer.none){
				   if(mt.player == mt.eplayer.player1){
					mt.player = mt.eplayer.player2;
				}else{
					if(mt.player == mt.eplayer.player2){
						mt.player = mt.eplayer.player1;
					}
				}
				streaming.AddActionEndTurn(mt.player);
			   }
			setAnimUserState(mt.player);
		}
		
		// Reached only when mt.player is not player1; in bot or two-player mode the turn is
		// switched locally and nothing is sent.
		if(!mt.findVel && mt.motion && !goal && Grid.Count == 0 && !findAnim){
			if(mt.AI || mt.mode == gameModes.emodes.twoplayers){
				if(GetComponent<AI>().enabled || mt.mode == gameModes.emodes.twoplayers){
				   mt.motion = false;
				   mt.kick = false;
					if(mt.player!=mt.eplayer.none){
				   if(mt.player == mt.eplayer.player1){
					mt.player = mt.eplayer.player2;
				   }else{
					if(mt.player == mt.eplayer.player2){
						mt.player = mt.eplayer.player1;
					}
				   }
						if(debug!=null){
							lock(debug){
								debug.text +="Переход из Аи (два игрока) \n";
							}
						}
					}
					setAnimUserState(mt.player);
				}
			}
		}
		
		score.text = mt.scoreP1+":"+mt.scoreP2;
		// Turn timeouts apply only to the local player1 or in locally played modes.
		if(mt.player == mt.eplayer.player1 || mt.mode == gameModes.emodes.ai || mt.mode == gameModes.emodes.twoplayers || mt.AI)
		{
			if(Time.time >= timeTurn){
				GetComponent<timer>().Turn();
			}
		}
	}
	
	/// <summary>
	/// The goal scores only after more than one kick; otherwise a foul is shown. For example, with
	/// countkick 1, AnimFoul plays and the score stays the same, but the conceding side still gets
	/// the restart. Turns stay frozen with mt.player set to none until ExitGoal.
	/// </summary>
	public void SetGoal(mt.eplayer player, bool send){
		goal			= true;
		mt.player		= mt.eplayer.none;
		mt.motion		= false;
		if(player == mt.eplayer.player1){
			if(mt.countkick>1){
			   mt.scoreP1++;
			   mt.AddGoals();
			// Switching the object off and on restarts the effect.
			FXGoal2.SetActive(false);
			FXGoal2.SetActive(true);
			}
			p2			= true;
			AnimFXGoal2.SetTrigger("on");
			mt.Add_exp(2);
		}
		if(player == mt.eplayer.player2){
			if(mt.countkick>1){
			   mt.scoreP2++;
			FXGoal1.SetActive(false);
			FXGoal1.SetActive(true);
			}
			p1			= true;
			AnimFXGoal1.SetTrigger("on");
			mt.Add_exp(10);
		}
		// Only when send is true is the goal passed to streaming, tagged with the restarting side
		// and that side's score.
		if(send){
			if(p1){
			   streaming.AddActionGoal(mt.eplayer.player1,mt.scoreP1);
			}
			if(p2){
			   streaming.AddActionGoal(mt.eplayer.player2,mt.scoreP2);
			}
		}
		
		mt.sP1 = mt.scoreP1; mt.sP2 = mt.scoreP2;
		if(mt.countkick>1){
			AnimGoal.SetTrigger("on");
		}else{
			AnimFoul.SetTrigger("on");
		}
		// SetBallPos fires 0.45 s after SetAnimPos, which matches the 0.45 s window SetAnimPos
		// gives each piece.
		Invoke("SetAnimPos",3);
		Invoke("SetBallPos",3.45f);
		Invoke("ExitGoal",4);
	}
	
	public void SetBallPos(){
		this.ball.GetComponent<Animator>().SetTrigger("on");
	}
	
	/// <summary>
	/// Stops every body; for each piece except the ball, it records the current local position as
	/// endPos with a deadline 0.45 s ahead.
	/// </summary>
	public void SetAnimPos(){
		foreach(var m in gos){
			m.rigidbody2D.velocity = Vector2.zero;
			if(m.id!="ball"){
				m.endPos = m.transform.localPosition;
				m.animPos = true;
				m.timePos = Time.time + 0.45f;
			}
		}
	}
	
	public void ExitGoal(){
		goal = false;
		mt.countkick=0;
		foreach(var m in gos){
			m.ResetPosition();
		}
		if(p1){
			mt.player = mt.eplayer.player1;
		}
		if(p2){
			mt.player = mt.eplayer.player2;
		}
		setAnimUserState(mt.player);
		// With maxGoals 3, a 3:0 result adds an FWins, any 3:x result pays out twice the bid and
		// shows the winner screen, and 2:3 shows the loser screen.
		if(mt.scoreP1>=mt.maxGoals || mt.scoreP2>=mt.maxGoals){
			if(sound_end_round!=null){
				AudioSource.PlayClipAtPoint(sound_end_round,Vector3.zero,0.3f);
			}
			if(mt.scoreP1 >= mt.maxGoals && mt.scoreP2==0){
				mt.AddFWins();
			}
			mt.Add_exp(5);
			mt.AddCountGames();
			if(mt.scoreP1>=mt.maxGoals){
				mt.AddMoney(mt.bid+mt.bid);
				mt.AddWins();
				EndLevel.gameObject.SetActive(true);
				EndLevel.SetWinner();
				if(mt.fmode == gameModes.emodes.blitz && mt.mode == gameModes.emodes.ai){
					EndLevel.UserLeft();
				}
			}
			if(mt.scoreP2>=mt.maxGoals){
				EndLevel.gameObject.SetActive(true);
				EndLevel.SetLoser();
			}
			if(mt.mode == gameModes.emodes.champ || mt.fmode == gameModes.emodes.champ){
				fox.LeftRoom();
				GetComponent<streaming>().Stopet();
			}
			// The side holding the turn is kept for Revans before turns are frozen and mt.mode is
			// restored from fmode.
			mt.revPlayer = mt.player;
			mt.player = mt.eplayer.none;
			setAnimUserState(mt.player);
			endgame = true;
			GetComponent<AI>().enabled = false;
			mt.mode = mt.fmode;
			mt.AI = false;
			streaming.connectionTime = Time.time + 30;
		}
		// Cleared on every call so the next SetGoal starts fresh.
		p1 =false;
		p2 =false;
		mt.kick = false;
	}
	
	public void SetIco2(){
		if(mt.user2.ico!=null){
			userIco2.sprite = mt.user2.ico;
		}
		if(mt.user2.name !=string.Empty){
			userName2.text = mt.user2.name;
		}
		userLevel2.text = mt.user2.level.ToString();
		// Both mt.mode and the starting mode fmode are checked.
		if(mt.mode == gameModes.emodes.blitz || mt.mode == gameModes.emodes.friend || mt.fmode == gameModes.emodes.blitz || mt.fmode == gameModes.emodes.friend){
			lobb.SetUser();
		}
		if(mt.mode == gameModes.emodes.champ || mt.fmode == gameModes.emodes.champ){
			matc.SetUser();
		}
	}
	
	/// <summary>
	/// Picks one random easy skin index in the range 0 to Easy.Length-1 for the mini icon and for
	/// every player2 piece with body 0. In ai mode those pieces are also put at mirrored formation
	/// po, drawn from 0 to 6.
	/// </summary>
	public void AITWO(){
		MSD msd	= FindObjectOfType<MSD>().GetComponent<MSD>();
		int num = Random.Range(0,msd.Easy.Length);
		int po	= Random.Range(0,7);
		mini_skin2.SetSkin(manager_skin.etype.easy.ToString(),num);
		foreach(var m in gos){
			if(m.GetComponent<fishka>()!=null){
				if(m.GetComponent<fishka>().player == mt.eplayer.player2){
					m.GetComponent<manager_skin>().SetSkin(manager_skin.etype.easy,num,0);
					if(mt.mode == gameModes.emodes.ai){
						m.GetComponent<manager_position>().SetReversePos(po);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Sending the app to the background also leaves the room.
	/// </summary>
	void OnApplicationPause(bool pauseStatus){
		if(pauseStatus){
			fox.LeftRoom();
		}
	}
	
}
