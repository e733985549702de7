/*
 * Synchronizes a two-player online match with a peer. Local kicks, velocities, arrows, teleports,
 * goals, turn ends and control macros are queued as action records in a shared static list. Each
 * physics step that list is written as semicolon-separated text, compressed with CLZF2 and sent
 * through fox as a comma-separated byte string. Incoming strings go the reverse way, and each
 * action is mirrored (coordinates negated, player1/player2 ids swapped) and scheduled on the
 * matching id_stream with its time rebased to the local clock. StatusRoom starts the
 * connectOK/initSession handshake, and Update enforces ping and connection deadlines by falling
 * back to an AI opponent or ending a friend game.
 */
using UnityEngine;
using System.Text;
using System.Net.Sockets;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Util;
using System.Net.Security;
using UnityEngine.UI;

/// <summary>
/// Must share its GameObject with whatever component fox drives, because Start hands fox this
/// instance via GetComponent&lt;streaming&gt;(); the static queue and deadlines assume only one
/// instance exists at a time.
/// </summary>
public class streaming : MonoBehaviour
{
	/// <summary>
	/// Turns the outgoing text into UTF-8 bytes before it is compressed in SendData.
	/// </summary>
	private System.Text.UTF8Encoding encoding;
	public float timeRate = 0.05f;
	/// <summary>
	/// Added to the rebased time of every incoming action, so remote actions are scheduled this
	/// many seconds later than the raw clock conversion gives.
	/// </summary>
	public float buffer_time;
	/// <summary>
	/// Status text target; ResetGameState overwrites it, and handshake steps append lines to it.
	/// </summary>
	public TextMesh debug;
	/// <summary>
	/// Holds the last compressed outgoing payload; SendData replaces it on each send.
	/// </summary>
	private byte[] data;
	/// <summary>
	/// Deadline for hearing from the peer during a running online game. Status changes push it 30
	/// seconds ahead, and each received ping macro pushes it 15 seconds ahead. Update treats
	/// passing it as the opponent being gone.
	/// </summary>
	private float pingTime;
	
	public enum etype{
		kick,
		velocity,
		goal,
		foal,
		initSession,
		endTurn,
		arrow,
		teleport,
		macro
	}
	/// <summary>
	/// One queued outgoing event. Which fields are used depends on type: kick and velocity use vec,
	/// pos and id; arrow stores rotation in vec and size in pos; goal uses player and score; macro
	/// uses the macro text. Every constructor helper stamps time with the local Time.time.
	/// </summary>
	public struct action
	{
		public etype type;
		public string id;
		public Vector3 vec;
		public Vector3 pos;
		public int score;
		public mt.eplayer player;
		public string macro;
		public float time;
		public bool remove;
	}
	
	/// <summary>
	/// Outbound queue, static so the static AddAction helpers can append from any script. SendData
	/// empties it after every flush, and ResetGameState empties it on reset.
	/// </summary>
	public static List<action> ac;
	static List<action> remover;
	static action rm;

	/// <summary>
	/// Random handshake value sent inside initSession. Random.Range with ints excludes the maximum,
	/// so the value lies in -100..99. Comparing it with the peer's value decides who plays first.
	/// </summary>
	public int toss;
	/// <summary>
	/// Local Time.time at the moment the peer's initSession arrived.
	/// </summary>
	public float nulltime;
	/// <summary>
	/// The peer's own timestamp carried on that initSession. Incoming times map to local time as
	/// nulltime + remote - snulltime + buffer_time. For example, nulltime 12, snulltime 40, a
	/// remote kick at 41.5 and a buffer of 0.1 give 13.6.
	/// </summary>
	public float snulltime;
	/// <summary>
	/// Set once an ACTIVE room has started the handshake, so repeated ACTIVE statuses do not
	/// restart it; cleared by every waiting or refused status.
	/// </summary>
	public bool instance;
	/// <summary>
	/// Deadline used by Update while the game has not started. Static so the static FindMatch can
	/// reset it to 30 seconds ahead.
	/// </summary>
	public static float connectionTime;
	public static int timeOutCount;
	/// <summary>
	/// True after the first connectOK macro from the peer has been answered with InitSession, so
	/// later connectOK repeats are ignored. FindMatch clears it for the next room.
	/// </summary>
	public static bool connectOK;

	/// <summary>
	/// Last room status handled; StatusRoom skips any status that compares equal to it with ==.
	/// </summary>
	GP_RTM_Room old_st;

	/// <summary>
	/// Prepares the queue, receive buffer, toss and a 30-second connection deadline, then registers
	/// this component with fox.
	/// </summary>
	void Start ()
	{		
		ac = new List<action>();
		remover = new List<action>();
		rm = new action();
		data = new byte[2048];				
		toss = Random.Range(-100,100);
		encoding = new System.Text.UTF8Encoding();

		// The handshake must succeed within 30 seconds, or Update's connection watchdog reacts.
		connectionTime = Time.time + 30f;
		timeOutCount = 0;
		instance = false;
		connectOK = false;

		fox.SetStream(GetComponent<streaming>());

	}
	
	/// <summary>
	/// Flushes the queue once per physics step, so everything queued during a step travels in one
	/// packet.
	/// </summary>
	void FixedUpdate()
	{	
		SendData();
	}

	
	/// <summary>
	/// Handles the opponent leaving. In blitz or champ the match continues locally against the AI
	/// with a Guest bot as the second user, scores reset and the bid charged. In friend mode the
	/// game ends, all pending remote actions are dropped and a dialog leads back to the main menu.
	/// When endgame is already set, the blitz/champ path also runs ResetGameState first.
	/// </summary>
	public void LeftUser(){
		if (mt.mscript.endgame == false){
			if (mt.mode == gameModes.emodes.blitz || mt.mode == gameModes.emodes.champ){						
				mt.mscript.EndLevel.UserLeft();
				// Either the lobby screen or the match screen is active; each path rebuilds the
				// second user for its own UI.
				if (mt.mscript.lobb.gameObject.activeSelf){
					mt.mscript.lobb.SetUser();
					// Arguments follow the order used for the peer's data: name, icon url, level,
					// wins, fwins, goals, countgames, skin number, base number, skin type, id. The
					// bot therefore gets level 1, zero stats, skin 0, base 1, an easy skin and the
					// id "bot".
					mt.SetUser2("Guest",string.Empty,1,0,0,0,0,0,1,manager_skin.etype.easy.ToString(),"bot");
					mt.player = mt.eplayer.player1;
					mt.mscript.SetIco2();
					mt.mscript.startgame = true;
					mt.scoreP1 = 0;
					mt.scoreP2 = 0;
					mt.RemoveMoney(mt.bid);
					mt.mscript.setAnimUserState(mt.player);
				}
				if (mt.mscript.matc.gameObject.activeSelf){
					mt.mscript.matc.ResetState();
					mt.mscript.matc.SetConnState(loc.get("prepare"));
					mt.mscript.matc.SetConnect();
					mt.SetUser2("Guest",string.Empty,1,0,0,0,0,0,1,manager_skin.etype.easy.ToString(),"bot");
					mt.player = mt.eplayer.player1;
					mt.mscript.SetIco2();
					mt.mscript.startgame = true;
					mt.scoreP1 = 0;
					mt.scoreP2 = 0;
					mt.RemoveMoney(mt.bid);
					mt.mscript.setAnimUserState(mt.player);
				}
				// Leaving the room and cancelling the repeating sends before switching to ai also
				// stops Update's ping watchdog, which only runs outside ai mode.
				fox.LeaveRoom();				
				Stopet();
				mt.mode = gameModes.emodes.ai;
				mt.mscript.GetComponent<AI>().enabled = true;
				timeOutCount = 0;
			}
			
			if (mt.mode == gameModes.emodes.friend){				
				mt.mscript.startgame = false;
				mt.mscript.endgame = true;
				mt.mscript.setAnimUserState(mt.eplayer.none);						
				// Each piece's queue is cleared under its own lock and the piece is reset, so no
				// buffered remote move plays after the game ends.
				foreach(id_stream id in mt.mscript.gos){
					lock(id.act){
						id.act.Clear();
					}
					id.ResetPosition();
				}
				fox.LeftRoom();
				mt.mscript.EndLevel.UserLeft();
				Stopet();
				
				ads.counter = 0;
				GameObject go = Instantiate(Resources.Load("ok")
					, Vector3.zero
					, Quaternion.identity)
					as GameObject;
				go.GetComponent<win>().SetWin(loc.get("connectionuserlostTitle")
				                              ,loc.get("connectionuserlostText")
				                              ,true);
				// Any result of the dialog reloads the main menu through OnOK.
				go.GetComponent<win>().OnResult += OnOK;				
			}	
		} else {
			if (mt.mode == gameModes.emodes.friend){				
				mt.mscript.startgame = false;
				mt.mscript.endgame = true;
				mt.mscript.setAnimUserState(mt.eplayer.none);						
				foreach(id_stream id in mt.mscript.gos){
					lock(id.act){
						id.act.Clear();
					}
					id.ResetPosition();
				}
				
				fox.LeftRoom();
				mt.mscript.EndLevel.UserLeft();
				Stopet();
				
				ads.counter = 0;
				GameObject go = Instantiate(Resources.Load("ok")
				                            , Vector3.zero
				                            , Quaternion.identity)
					as GameObject;
				go.GetComponent<win>().SetWin(loc.get("connectionuserlostTitle")
				                              ,loc.get("connectionuserlostText")
				                              ,true);
				go.GetComponent<win>().OnResult += OnOK;				
			}
				
			if (mt.mode == gameModes.emodes.blitz || mt.mode == gameModes.emodes.champ){				
				ResetGameState();
				mt.mscript.EndLevel.UserLeft();
				if (mt.mscript.lobb.gameObject.activeSelf){
					mt.mscript.lobb.SetUser();
					mt.SetUser2("Guest",string.Empty,1,0,0,0,0,0,1,manager_skin.etype.easy.ToString(),"bot");
					mt.player = mt.eplayer.player1;
					mt.mscript.SetIco2();
					mt.mscript.startgame = true;
					mt.scoreP1 = 0;
					mt.scoreP2 = 0;
					mt.RemoveMoney(mt.bid);
					mt.mscript.setAnimUserState(mt.player);
				}
				if (mt.mscript.matc.gameObject.activeSelf){
					mt.mscript.matc.ResetState();
					mt.mscript.matc.SetConnState(loc.get("prepare"));
					mt.mscript.matc.SetConnect();
					mt.SetUser2("Guest",string.Empty,1,0,0,0,0,0,1,manager_skin.etype.easy.ToString(),"bot");
					mt.player = mt.eplayer.player1;
					mt.mscript.SetIco2();
					mt.mscript.startgame = true;
					mt.scoreP1 = 0;
					mt.scoreP2 = 0;
					mt.RemoveMoney(mt.bid);
					mt.mscript.setAnimUserState(mt.player);
				}
				fox.LeaveRoom();				
				Stopet();
				mt.mode = gameModes.emodes.ai;
				mt.mscript.GetComponent<AI>().enabled = true;
				timeOutCount = 0;
			}
		}
	}
	
	/// <summary>
	/// Ignores which button was chosen; every result goes back to main_menu.
	/// </summary>
	void OnOK(win.eresult res){
		Application.LoadLevel("main_menu");
	}
	
	/// <summary>
	/// Reacts to room status changes. Waiting statuses update the lobby text, push both deadlines
	/// 30 seconds ahead and clear instance. REFUSE leaves the room. ACTIVE starts the handshake
	/// once.
	/// </summary>
	public void StatusRoom(GP_RTM_Room status){
		if (old_st!=status){
			// In friend play auto-matching is shown as inviting. This writes to the status object
			// passed in, so the rewritten value is what gets stored in old_st.
			if (mt.fmode == gameModes.emodes.friend || mt.mode == gameModes.emodes.friend){
				if (status.status == GP_RTM_RoomStatus.ROOM_STATUS_AUTO_MATCHING){									
					status.status = GP_RTM_RoomStatus.ROOM_STATUS_INVITING;
				}
			}			
			
			if (status.status == GP_RTM_RoomStatus.ROOM_VARIANT_DEFAULT){			
				if (mt.mscript != null){
					mt.mscript.lobb.state.text ="...";
				}
				pingTime = Time.time + 30f;
				connectionTime = Time.time + 30f;
				instance = false;
			}

			if (status.status == GP_RTM_RoomStatus.ROOM_STATUS_AUTO_MATCHING){				
				if (mt.mscript != null){
					mt.mscript.lobb.state.text = loc.get("find");									
					if ((mt.mode == gameModes.emodes.champ && mt.mscript.matc.isLoser == false)||(mt.fmode == gameModes.emodes.champ && mt.mscript.matc.isLoser == false)){
						mt.mscript.matc.SetConnState(loc.get("wait"));
					}
				}
				pingTime = Time.time + 30f;
				connectionTime = Time.time + 30f;
				instance = false;
			}
			
			// A refusal leaves the room without extending the deadlines, so the connection
			// watchdog can still fire later.
			if (status.status == GP_RTM_RoomStatus.ROOM_STATUS_REFUSE){
				if (mt.mscript != null){
					mt.mscript.lobb.state.text = "Друг отказался";					
				}
				fox.LeftRoom();
				instance = false;
			}

			if (status.status == GP_RTM_RoomStatus.ROOM_STATUS_INVITING){
				if (mt.mscript != null){
					mt.mscript.lobb.state.text = loc.get("waitfriend");
				}
				pingTime = Time.time + 30f;
				connectionTime = Time.time + 30f;
				instance = false;
			}
			
			if (status.status == GP_RTM_RoomStatus.ROOM_STATUS_CONNECTING){
				if (mt.mscript != null){
					mt.mscript.lobb.state.text = loc.get("connection");
				}
				pingTime = Time.time + 30f;
				connectionTime = Time.time + 30f;
				instance = false;
			}
			
			// Both deadlines are extended on every ACTIVE status, but the reset and handshake
			// start only while instance is false.
			if (status.status == GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE){
				connectionTime = Time.time + 30f;			
				pingTime = Time.time + 30f;
				if (instance == false){				
					if (mt.mscript != null){
						mt.mscript.lobb.state.text = loc.get("prepare");
						if ((mt.mode == gameModes.emodes.champ && mt.mscript.matc.isLoser == false)||(mt.fmode == gameModes.emodes.champ && mt.mscript.matc.isLoser == false)){
							mt.mscript.matc.ResetState();
							mt.mscript.matc.SetConnState(loc.get("prepare"));
							mt.mscript.matc.SetConnect();
						}
					}
					// Clears leftover game and queue state and any earlier repeating invokes, then
					// sends connectOK every third of a second. This repeats until the peer's
					// initSession arrives or Stopet is called.
					ResetGameState();
					Stopet();				
					InvokeRepeating("ConnectSend",0.33333334f,0.33333334f);
					instance = true;
				}				
			}

			old_st = status;
		}
	}
	
	/// <summary>
	/// Macro text is colon-separated name:value pairs; the receiver splits it on ':' and matches
	/// each token.
	/// </summary>
	public void ConnectSend(){
		AddActionMacro("connectOK:1:");
	}

	/// <summary>
	/// Clears scores, the outbound queue, the player side, the second-user UI placeholders, kick
	/// and motion flags and the timeout count, then empties every piece's pending remote actions
	/// and resets its position.
	/// </summary>
	public void ResetGameState(){
		debug.text = "Сброс игровых параметров\n";
		print("Сброс игровых параметров");
		mt.scoreP1 = 0;
		mt.scoreP2 = 0;
		lock(ac){
			ac.Clear();
		}
		mt.player = mt.eplayer.none;
		mt.mscript.userIco2.sprite = mt.mscript.defSp;
		mt.mscript.userName2.text = "Player 2";
		mt.mscript.userLevel2.text = "0";
		mt.countkick = 0;
		mt.kick = false;
		mt.motion = false;
		mt.findVel = false;		
		timeOutCount = 0;
		foreach(id_stream id in mt.mscript.gos){
			lock(id.act){
				id.act.Clear();
			}
			id.ResetPosition();
		}
	}

	/// <summary>
	/// Timestamped with the local clock; the receiver rebases that time using the handshake
	/// timestamps.
	/// </summary>
	public static void AddActionKick(string id, Vector3 vec, Vector3 pos){
		action a;
		a = new action();
		a.type = etype.kick;
		a.id = id;
		a.vec = vec;
		a.pos = pos;
		a.time = Time.time;
		lock(ac){
			ac.Add(a);
		}
	}

	public static void AddActionVelocity(string id, Vector3 vec, Vector3 pos){
		action a;
		a = new action();
		a.type = etype.velocity;
		a.id = id;
		a.vec = vec;
		a.pos = pos;
		a.time = Time.time;
		lock(ac){
			ac.Add(a);
		}
	}

	public static void AddActionGoal(mt.eplayer player, int score){
		action a;
		a = new action();
		a.type = etype.goal;		
		a.score = score;
		a.player = player;
		a.time = Time.time;
		lock(ac){
			ac.Add(a);
		}
	}

	/// <summary>
	/// After the turn end it also queues a velocity snapshot of every piece, so the peer receives
	/// the final positions in the same flush. SendData writes the current mt.player for endTurn,
	/// not this record's player field.
	/// </summary>
	public static void AddActionEndTurn(mt.eplayer player){
		action a;
		a = new action();
		a.type = etype.endTurn;		
		a.player = player;
		a.time = Time.time;
		lock(ac){
			ac.Add(a);
		}
		foreach(id_stream id in mt.mscript.gos){
			AddActionVelocity(id.id,id.rigidbody2D.velocity,id.transform.localPosition);
		}
	}

	public static void AddActionFoal(){
		action a;
		a = new action();
		a.type = etype.foal;
		a.time = Time.time;
		lock(ac){
			ac.Add(a);
		}
	}

	
	/// <summary>
	/// Size is stored in pos and rotation in vec, so the wire order is rotation x, y then size x,
	/// y.
	/// </summary>
	public static void AddActionArrow(string id, Vector3 size, Vector3 rot){
		action a;
		a = new action();
		a.type = etype.arrow;
		a.id = id;
		a.pos = size;
		a.vec = rot;
		a.time = Time.time;
		lock(ac){
			ac.Add(a);
		}
	}		

	public static void AddActionTeleport(string id, Vector3 pos){
		action a;
		a = new action();
		a.type = etype.teleport;
		a.id = id;
		a.pos = pos;
		a.time = Time.time;
		ac.Add(a);
	}

	/// <summary>
	/// The macro is sent as a single field, so it must not contain ';', which separates fields on
	/// the wire.
	/// </summary>
	public static void AddActionMacro(string macro){
		action a;
		a = new action();
		a.type = etype.macro;
		a.macro = macro;
		a.time = Time.time;
		ac.Add(a);
	}

	/// <summary>
	/// The payload is not stored here; SendData builds it at flush time from toss, user1 and
	/// PlayerPrefs, so it carries the values current at that moment.
	/// </summary>
	public void InitSession(){
		action a;
		a = new action();
		a.type = etype.initSession;
		a.time = Time.time;
		ac.Add(a);
	}

	/// <summary>
	/// Only the side that is player1 sends these periodic position and velocity snapshots; the
	/// player2 side only receives them.
	/// </summary>
	public void UpdatePos(){
		if (mt.player == mt.eplayer.player1){
			foreach(id_stream id in mt.mscript.gos){
				AddActionVelocity(id.id,id.rigidbody2D.velocity,id.transform.localPosition);
			}
		}
	}
	//updater ping
	public void PingUpdate(){
		AddActionMacro("ping:1:");
	}


	/// <summary>
	/// Serializes the queue in order. For example, a kick on "ball" with vec (1,2), pos (3,4) and
	/// time 5.5 becomes "Action;kick;1;2;3;4;ball;5.5;". Every record ends with its time, and
	/// floats and enums go through their default ToString.
	/// </summary>
	void SendData(){
		StringBuilder sb = new StringBuilder(string.Empty);
		foreach (action c in ac){
			sb.Append("Action;");
			sb.Append(c.type + ";");
			if (c.type == etype.kick || c.type == etype.velocity){
				sb.Append(c.vec.x + ";");
				sb.Append(c.vec.y + ";");
				sb.Append(c.pos.x + ";");
				sb.Append(c.pos.y+ ";");
				sb.Append(c.id + ";");
			}
			if (c.type == etype.arrow){
				sb.Append(c.vec.x + ";");
				sb.Append(c.vec.y + ";");
				sb.Append(c.pos.x + ";");
				sb.Append(c.pos.y + ";");
				sb.Append(c.id + ";");
			}
			if (c.type == etype.teleport){				
				sb.Append(c.pos.x + ";");
				sb.Append(c.pos.y + ";");
				sb.Append(c.id + ";");
			}
			if (c.type == etype.goal){
				sb.Append(c.player + ";");
				sb.Append(c.score + ";");
			}
			if (c.type == etype.endTurn){
				sb.Append(mt.player + ";");
			}
			if (c.type == etype.macro){
				sb.Append(c.macro + ";");	
			}
			if (c.type == etype.initSession){				
				sb.Append(toss + ";");
				sb.Append(mt.user1.name + ";");
				sb.Append(mt.user1.urlIco + ";");
				sb.Append(mt.user1.level + ";");
				sb.Append(mt.user1.wins + ";");
				sb.Append(mt.user1.fwins + ";");
				sb.Append(mt.user1.goals + ";");
				sb.Append(mt.user1.countgames + ";");
				sb.Append(PlayerPrefs.GetString("type_skin") + ";");
				sb.Append(PlayerPrefs.GetInt("num_skin") + ";");
				sb.Append(PlayerPrefs.GetInt("num_base") + ";");
				sb.Append(PlayerPrefs.GetInt("pos_selected") + ";");			
				sb.Append(mt.user1.id + ";");
			}
			sb.Append(c.time + ";");
		}
		
		// An empty queue produces an empty builder, so nothing is sent in that step.
		if (sb.Length > 0){
			data = CLZF2.Compress(encoding.GetBytes(sb.ToString()));
			fox.Send(ConvertByteDataToString(data));
		}
		
		// The queue is emptied even when nothing was sent.
		lock(ac){
			ac.Clear();
		}
	}

	/// <summary>
	/// Writes each byte as a decimal number separated by commas; {3,255,0} gives "3,255,0", and an
	/// empty array gives "".
	/// </summary>
	public static string ConvertByteDataToString(byte [] data) {
		StringBuilder sb = new StringBuilder(string.Empty);								
		
		for (int i = 0; i < data.Length; i++) {
			if (i != 0) {	
				sb.Append(",");
			}
			
			sb.Append(data[i]);
		}
		
		return sb.ToString();
	}
	
	/// <summary>
	/// Reverses ConvertByteDataToString after removing every "endofline" marker. A null input, or
	/// one that is empty after removal, returns null.
	/// </summary>
	public static byte[] ConvertStringToByteData(string data) {
		if (data == null) {			
			return null;
		}
		
		data = data.Replace("endofline", string.Empty);
		
		if (data.Equals(string.Empty)) {		
			return null;
		}
		
		string[] bytes = data.Split(","[0]);
		
		List<byte> newBytes = new List<byte>();
		
		foreach (var b in bytes) {
			int intByte = System.Convert.ToInt32(b);
			// Negative numbers are shifted by 256, so a signed form such as -1 becomes 255. A
			// value still outside 0..255 makes ToByte throw OverflowException, and a non-numeric
			// token makes ToInt32 throw FormatException.
			int intByteFix = intByte < 0 ? intByte + 256 : intByte;
			newBytes.Add(System.Convert.ToByte(intByteFix));
		}
		return newBytes.ToArray();		
	}
	
	/// <summary>
	/// Cancels only the three repeating sends started by this class.
	/// </summary>
	public void Stopet(){
		CancelInvoke("UpdatePos");
		CancelInvoke("PingUpdate");
		CancelInvoke("ConnectSend");
	}

	/// <summary>
	/// A FormatException or OverflowException is printed and ends processing of this packet.
	/// Actions applied before the failing field stay applied.
	/// </summary>
	public void ReciveData(string data){
		try {
			ApplyReceivedData(data);
		} catch (System.FormatException e) {
			print(e.Message);
		} catch (System.OverflowException e) {
			print(e.Message);
		}
	}

	/// <summary>
	/// Returns the highest index offset after "Action" that the parser reads for each type, so the
	/// guard can check that all fields are present. Kick reads up to i+7, initSession up to i+15,
	/// and an unknown type only needs its name at i+1.
	/// </summary>
	private static int LastFieldOffset(string type){
		if (type == etype.initSession.ToString()) return 15;
		if (type == etype.kick.ToString() || type == etype.velocity.ToString() || type == etype.arrow.ToString()) return 7;
		if (type == etype.teleport.ToString()) return 5;
		if (type == etype.goal.ToString()) return 4;
		if (type == etype.endTurn.ToString()) return 3;
		if (type == etype.macro.ToString()) return 2;
		return 1;
	}

	/// <summary>
	/// Decompresses and splits the packet on ';' and scans every token for the "Action" marker.
	/// Each recognized action is mirrored into the local frame and handed to the matching
	/// id_stream, goal or turn handler.
	/// </summary>
	private void ApplyReceivedData(string data){
		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();		
		string convDecomp = encoding.GetString(CLZF2.Decompress(ConvertStringToByteData(data)));						
		var actionsRev = convDecomp.Split(';');
		float timeBuffer = 0.0f;
		for(int i=0;i<actionsRev.Length;i++){						
			// Skips any marker whose type name or last field would fall past the end of the array.
			if (actionsRev[i] == "Action" && i + 1 < actionsRev.Length && i + LastFieldOffset(actionsRev[i+1]) < actionsRev.Length){
				//INITSESSION
				if (actionsRev[i+1] == etype.initSession.ToString()){																
					
					// The peer's initSession means the handshake reached it, so the connectOK
					// repeats stop.
					CancelInvoke("ConnectSend");
					
					int value = int.Parse(actionsRev[i+2]);
					print("Параметр: "+value);
					// Equal tosses decide nothing; the else branch rolls a new toss and sends
					// initSession again.
					if (toss != value){						
												
						// The higher toss plays first. With ours 40 and theirs -12, isFirst
						// becomes true and we are player1.
						if (toss > value){
							mt.isFirst = true;
						}
												
						if (toss < value){
							mt.isFirst = false;
						}
						
						lock(debug){
							debug.text += "Мы играем первые: "+mt.isFirst+" \n";
						}
						print("Мы играем первые: "+mt.isFirst);
						
						if (mt.isFirst){
							mt.player = mt.eplayer.player1;
						}
						
						if (mt.isFirst == false){
							mt.player = mt.eplayer.player2;
						}
						
						print("Игрок: "+mt.player);
						
						//avatar
						mt.mscript.setAnimUserState(mt.player);					
						
						mt.revPlayer = mt.player;
						// The peer's fields are, by offset: 3 name, 4 icon url, 5 level, 6 wins, 7
						// fwins, 8 goals, 9 games, 10 skin type, 11 skin number, 12 base number,
						// 13 position, 14 id, 15 time.
						mt.SetUser2(actionsRev[i+3]						
						            ,actionsRev[i+4]
						            ,int.Parse(actionsRev[i+5])
						            ,int.Parse(actionsRev[i+6])
						            ,int.Parse(actionsRev[i+7])
						            ,int.Parse(actionsRev[i+8])
						            ,int.Parse(actionsRev[i+9])
						            ,int.Parse(actionsRev[i+11])
						            ,int.Parse(actionsRev[i+12])
						            ,actionsRev[i+10]
						            ,actionsRev[i+14]);
						mt.sName = mt.user2.name;

						// Applies the peer's skin and position choice to the local pieces that
						// belong to player2.
						foreach(id_stream id in mt.mscript.gos){
							if (id.GetComponent<fishka>() != null){
								if (id.GetComponent<fishka>().player == mt.eplayer.player2){
									manager_skin.etype esk = manager_skin.etype.easy;
									string aes = actionsRev[i+10];
									// An unrecognized skin type name leaves the easy type in
									// place.
									if (aes == manager_skin.etype.easy.ToString()){
										esk = manager_skin.etype.easy;
									} else if(aes == manager_skin.etype.flags.ToString()){
										esk = manager_skin.etype.flags;
									} else if(aes == manager_skin.etype.premium.ToString()){
										esk = manager_skin.etype.premium;
									} else if(aes == manager_skin.etype.pseudo.ToString()){
										esk = manager_skin.etype.pseudo;
									} else if(aes == manager_skin.etype.d3D.ToString()){
										esk = manager_skin.etype.d3D;
									}
									
									int esk_p = int.Parse(actionsRev[i+11]);
									int esk_b = int.Parse(actionsRev[i+12]);
									int esk_pos = int.Parse(actionsRev[i+13]);
									
									//Дефолтный скин
									if (esk.ToString() == PlayerPrefs.GetString("type_skin") && esk_p == PlayerPrefs.GetInt("num_skin")){
										int esk_p1 = PlayerPrefs.GetInt("num_skin");
										if (esk_p1 == 0) esk_p = 1;
										if (esk_p1 == 1) esk_p = 0;
										esk = manager_skin.etype.easy;
									}
									
									
									id.GetComponent<manager_skin>().SetSkin(esk,esk_p,esk_b);
									
									
									id.GetComponent<manager_position>().SetReversePos(esk_pos);									
									
									
									
									// The mini display gets the raw type string but the skin
									// number as possibly changed by the default-skin check above.
									mt.mscript.mini_skin2.SetSkin(aes,esk_p);															
								}
							}
						}
						
						// Records the clock pair used to rebase every later incoming time.
						snulltime = float.Parse(actionsRev[i+15]);
						nulltime = Time.time;
						
						// Friend games always use a bid of 100 and three goals.
						if (mt.mode == gameModes.emodes.friend){
							mt.bid = 100;
							mt.maxGoals = 3;
						}
						
						
						
						
						// Periodic snapshots (every third of a second) and pings (every second)
						// start only after the handshake has completed.
						InvokeRepeating("UpdatePos",0.33333334f,0.33333334f);
						InvokeRepeating("PingUpdate",1.0f,1.0f);
						mt.mscript.startgame = true;
						mt.mscript.maxgoal = mt.maxGoals;
						mt.mscript.info.text = "goals:"+mt.mscript.maxgoal;
						mt.RemoveMoney(mt.bid);
						// The second user's icon is set one second later, not at once.
						mt.mscript.Invoke("SetIco2",1.0f);
					} else {
						lock(debug.text){
							debug.text += "Инициализация сессии провалена, повтор ... \n";
						}
						toss = Random.Range(-100,100);
						InitSession();
					}
				}
				//KICK
				if (actionsRev[i+1] == etype.kick.ToString()){
					// Both vectors are negated, mirroring the peer's coordinates through the
					// origin; for example (1.5, -2) becomes (-1.5, 2).
					Vector2 velSrv = new Vector2(float.Parse(actionsRev[i+2]),float.Parse(actionsRev[i+3])) * -1.0f;
					Vector2 posSrv = new Vector2(float.Parse(actionsRev[i+4]),float.Parse(actionsRev[i+5])) * -1.0f;
					string idSrv = actionsRev[i+6];
					float timeSrv = nulltime + float.Parse(actionsRev[i+7]) - snulltime + buffer_time;
					timeBuffer = timeSrv;
					
					// The peer's player1 pieces are our player2 pieces and the reverse; "ball"
					// keeps its id. An id matching none of these is dropped.
					if (idSrv == "player1_0"){
						AddActionIDStream("player2_0",id_stream.eaction.kick,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player1_1"){
						AddActionIDStream("player2_1",id_stream.eaction.kick,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player1_2"){
						AddActionIDStream("player2_2",id_stream.eaction.kick,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player1_3"){
						AddActionIDStream("player2_3",id_stream.eaction.kick,posSrv,velSrv, timeSrv);
					}
					//---------------
					if (idSrv == "player2_0"){
						AddActionIDStream("player1_0",id_stream.eaction.kick,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player2_1"){
						AddActionIDStream("player1_1",id_stream.eaction.kick,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player2_2"){
						AddActionIDStream("player1_2",id_stream.eaction.kick,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player2_3"){
						AddActionIDStream("player1_3",id_stream.eaction.kick,posSrv,velSrv, timeSrv);
					}
					//----------------
					if (idSrv == "ball"){
						AddActionIDStream("ball",id_stream.eaction.kick,posSrv,velSrv, timeSrv);				
					}								
				}
				//VELOCITY
				if (actionsRev[i+1] == etype.velocity.ToString()){
					Vector2 velSrv = new Vector2(float.Parse(actionsRev[i+2]),float.Parse(actionsRev[i+3])) * -1.0f;
					Vector2 posSrv = new Vector2(float.Parse(actionsRev[i+4]),float.Parse(actionsRev[i+5])) * -1.0f;
					string idSrv = actionsRev[i+6];
					float timeSrv = nulltime + float.Parse(actionsRev[i+7]) - snulltime + buffer_time;
					timeBuffer = timeSrv;
					if (idSrv == "player1_0"){
						AddActionIDStream("player2_0",id_stream.eaction.velocity,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player1_1"){
						AddActionIDStream("player2_1",id_stream.eaction.velocity,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player1_2"){
						AddActionIDStream("player2_2",id_stream.eaction.velocity,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player1_3"){
						AddActionIDStream("player2_3",id_stream.eaction.velocity,posSrv,velSrv, timeSrv);
					}				
					if (idSrv == "player2_0"){
						AddActionIDStream("player1_0",id_stream.eaction.velocity,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player2_1"){
						AddActionIDStream("player1_1",id_stream.eaction.velocity,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player2_2"){
						AddActionIDStream("player1_2",id_stream.eaction.velocity,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player2_3"){
						AddActionIDStream("player1_3",id_stream.eaction.velocity,posSrv,velSrv, timeSrv);
					}				
					if (idSrv == "ball"){
						AddActionIDStream("ball",id_stream.eaction.velocity,posSrv,velSrv, timeSrv);				
					}											
				}
				//ARROW
				if (actionsRev[i+1] == etype.arrow.ToString()){
					// For arrows the first pair (rotation) is used as sent and only the second
					// pair (size) is negated.
					Vector2 velSrv = new Vector2(float.Parse(actionsRev[i+2]),float.Parse(actionsRev[i+3]));
					Vector2 posSrv = new Vector2(float.Parse(actionsRev[i+4]),float.Parse(actionsRev[i+5])) * -1.0f;
					string idSrv = actionsRev[i+6];
					float timeSrv = nulltime + float.Parse(actionsRev[i+7]) - snulltime + buffer_time;
					timeBuffer = timeSrv;
					if (idSrv == "player1_0"){
						AddActionIDStream("player2_0",id_stream.eaction.arrow,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player1_1"){
						AddActionIDStream("player2_1",id_stream.eaction.arrow,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player1_2"){
						AddActionIDStream("player2_2",id_stream.eaction.arrow,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player1_3"){
						AddActionIDStream("player2_3",id_stream.eaction.arrow,posSrv,velSrv, timeSrv);
					}				
					if (idSrv == "player2_0"){
						AddActionIDStream("player1_0",id_stream.eaction.arrow,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player2_1"){
						AddActionIDStream("player1_1",id_stream.eaction.arrow,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player2_2"){
						AddActionIDStream("player1_2",id_stream.eaction.arrow,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player2_3"){
						AddActionIDStream("player1_3",id_stream.eaction.arrow,posSrv,velSrv, timeSrv);
					}				
					if (idSrv == "ball"){
						AddActionIDStream("ball",id_stream.eaction.arrow,posSrv,velSrv, timeSrv);				
					}							
				}
				//TELEPORT
				if (actionsRev[i+1] == etype.teleport.ToString()){
					// Teleport positions are applied without negation and carry zero velocity.
					Vector2 posSrv = new Vector2(float.Parse(actionsRev[i+2]),float.Parse(actionsRev[i+3]));
					Vector2 velSrv = Vector2.zero;
					string idSrv = actionsRev[i+4];
					float timeSrv = nulltime + float.Parse(actionsRev[i+5]) - snulltime + buffer_time;
					timeBuffer = timeSrv;
					if (idSrv == "player1_0"){
						AddActionIDStream("player2_0",id_stream.eaction.teleport,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player1_1"){
						AddActionIDStream("player2_1",id_stream.eaction.teleport,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player1_2"){
						AddActionIDStream("player2_2",id_stream.eaction.teleport,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player1_3"){
						AddActionIDStream("player2_3",id_stream.eaction.teleport,posSrv,velSrv, timeSrv);
					}				
					if (idSrv == "player2_0"){
						AddActionIDStream("player1_0",id_stream.eaction.teleport,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player2_1"){
						AddActionIDStream("player1_1",id_stream.eaction.teleport,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player2_2"){
						AddActionIDStream("player1_2",id_stream.eaction.teleport,posSrv,velSrv, timeSrv);
					}
					if (idSrv == "player2_3"){
						AddActionIDStream("player1_3",id_stream.eaction.teleport,posSrv,velSrv, timeSrv);
					}				
					if (idSrv == "ball"){
						AddActionIDStream("ball",id_stream.eaction.teleport,posSrv,velSrv, timeSrv);				
					}
				}
				//GOAL				
				if (actionsRev[i+1] == etype.goal.ToString()){																				
					// The scoring side is swapped into our view; an unknown name leaves none.
					mt.eplayer player = mt.eplayer.none;						
					if (actionsRev[i+2] == mt.eplayer.player1.ToString()){
						player = mt.eplayer.player2;
					}
					if (actionsRev[i+2] == mt.eplayer.player2.ToString()){
						player = mt.eplayer.player1;
					}
					int score = int.Parse(actionsRev[i+3]);
					float timeSrv = nulltime + float.Parse(actionsRev[i+4]) - snulltime + buffer_time;
					timeBuffer = timeSrv;
					// Goals are scheduled only on the ball object.
					AddGoal(player, score, timeSrv);
				}
				
				if (actionsRev[i+1] == etype.endTurn.ToString()){
					mt.eplayer player = mt.eplayer.none;
					if (actionsRev[i+2] == mt.eplayer.player1.ToString()){
						player = mt.eplayer.player2;
					}
					if (actionsRev[i+2] == mt.eplayer.player2.ToString()){
						player = mt.eplayer.player1;
					}
					// The swapped player is passed to AddEndTurn, which forwards only the time to
					// the ball.
					float timeSrv = nulltime + float.Parse(actionsRev[i+3]) - snulltime + buffer_time;
					
					timeBuffer = timeSrv;
					AddEndTurn(timeSrv,player);
				}
				
				if (actionsRev[i+1] == etype.macro.ToString()){
					// Splits the macro on ':' and checks every token. "ping:1:" gives ping, 1 and
					// an empty token, and "chat" takes the next token as a message index.
					var macro = actionsRev [i + 2].Split(
					                                     new[] {
						':'
					});
					for (int m = 0; m < macro.Length; m++) {												
						
						if (macro[m] == "connectOK"){
							// Only the first connectOK answers with InitSession; repeats are
							// ignored until FindMatch clears the flag.
							if (connectOK == false){																
								lock(debug.text){
									debug.text += "Получено ОК - Инит сессии \n";
								}
								InitSession();
								connectOK = true;
							}
						}

						if (macro [m] == "revans") {
							mt.mscript.Revans();
							mt.mscript.EndLevel.Revans();
						}
						
						if (macro[m] == "ping"){							
							// Each ping keeps the watchdog 15 seconds ahead.
							pingTime = Time.time + 15f;															
						}
						
						if (macro[m] == "chat"){							
							if (m + 1 < macro.Length){
								mt.mscript.chat.ShowMessage(int.Parse(macro[m+1]));
							}
						}
						
					}
				}
			}			
		}
	}
	
	/// <summary>
	/// Hands the action to every non-null piece whose id matches; with no match the action is
	/// dropped.
	/// </summary>
	public void AddActionIDStream(string id, id_stream.eaction acti, Vector3 pos, Vector3 vel, float stime){
		foreach(id_stream s in mt.mscript.gos){
			if (s!= null){
				if (s.id == id){
					s.AddAction(acti,pos,vel,stime);			
				}
			}
		}
	}
	
	public void AddGoal(mt.eplayer player, int score, float stime){
		foreach(id_stream s in mt.mscript.gos){
			if (s!=null){
				if (s.id == "ball"){
					s.AddGoal(player,score,stime);
				}
			}
		}
	}
				
	public void AddEndTurn(float stime, mt.eplayer player){
		foreach(id_stream s in mt.mscript.gos){
			if (s!=null){
				if (s.id == "ball"){
					s.AddEndTurn(stime);					
				}
			}
		}
	}

	/// <summary>
	/// Runs two watchdogs. The ping watchdog covers a running online game; the connection watchdog
	/// covers the time before the game starts.
	/// </summary>
	void  Update (){		
		if (mt.mode != gameModes.emodes.ai 
		    && mt.mode != gameModes.emodes.twoplayers
		    && mt.mscript.startgame == true
		    && mt.mscript.endgame == false){
			// Silence from the peer moves blitz and champ to a local AI match. A friend game, when
			// both mode and fmode are friend, is ended with the lost-connection dialog.
			if (Time.time > pingTime){				
				if (mt.mode == gameModes.emodes.blitz || mt.mode == gameModes.emodes.champ){					
					mt.mscript.EndLevel.UserLeft();
					if (mt.mscript.lobb.gameObject.activeSelf){
						mt.mscript.lobb.SetUser();
						mt.SetUser2("Guest",string.Empty,1,0,0,0,0,0,1,manager_skin.etype.easy.ToString(),"bot");
						mt.player = mt.eplayer.player1;
						mt.mscript.SetIco2();
						mt.mscript.startgame = true;
						mt.scoreP1 = 0;
						mt.scoreP2 = 0;
						mt.RemoveMoney(mt.bid);
						mt.mscript.setAnimUserState(mt.player);
						lock(debug.text){
							debug.text = "Включение ИИ в блитце";
						}
					}
					if (mt.mscript.matc.gameObject.activeSelf){
						mt.mscript.matc.ResetState();
						mt.mscript.matc.SetConnState(loc.get("prepare"));
						mt.mscript.matc.SetConnect();
						mt.SetUser2("Guest",string.Empty,1,0,0,0,0,0,1,manager_skin.etype.easy.ToString(),"bot");
						mt.player = mt.eplayer.player1;
						mt.mscript.SetIco2();
						mt.mscript.startgame = true;
						mt.scoreP1 = 0;
						mt.scoreP2 = 0;
						mt.RemoveMoney(mt.bid);
						mt.mscript.setAnimUserState(mt.player);
						lock(debug.text){
							debug.text = "Включение ИИ в чампе";
						}
					}					
					fox.LeaveRoom();						
					Stopet();
					mt.mode = gameModes.emodes.ai;
					mt.mscript.GetComponent<AI>().enabled = true;
					timeOutCount = 0;
				}			
				
				if (mt.mode == gameModes.emodes.friend && (mt.fmode == gameModes.emodes.friend)){
					mt.mscript.startgame = false;
					mt.mscript.endgame = true;
					mt.mscript.setAnimUserState(mt.eplayer.none);
					foreach(id_stream id in mt.mscript.gos){
						lock(id.act){
							id.act.Clear();
						}
						id.ResetPosition();
					}
					fox.LeftRoom();
					mt.mscript.EndLevel.UserLeft();
					Stopet();
					
					ads.counter = 0;
					GameObject go = Instantiate(Resources.Load("ok")
					                            , Vector3.zero
					                            , Quaternion.identity)
						as GameObject;
					go.GetComponent<win>().SetWin(loc.get("connectionuserlostTitle")
					                              ,loc.get("connectionuserlostText")
					                              ,true);
					go.GetComponent<win>().OnResult += OnOK;
				}
			}
		}	

		bool bconnect = true;
		
		if (bconnect){			
			// Only acts while the game has not started and the mode is an online one.
			if (Time.time > connectionTime){				
				if (mt.mscript.startgame == false){										
					if (mt.mode == gameModes.emodes.blitz 
					    || mt.mode == gameModes.emodes.champ
					    || mt.mode == gameModes.emodes.friend){																		
						if (mt.mode == gameModes.emodes.blitz){								

							// timeOutCount is reset to 0 after each fallback to AI.
							timeOutCount++;
							
							if (timeOutCount > 0){											
								fox.LeaveRoom();
								ResetGameState();
								mt.SetUser2("Guest",string.Empty,1,0,0,0,0,0,1,manager_skin.etype.easy.ToString(),"bot");
								mt.mscript.lobb.SetUser();	
								mt.mscript.startgame = true;
    							mt.mode = gameModes.emodes.ai;									
								mt.mscript.GetComponent<AI>().enabled = true;
    							mt.player = mt.eplayer.player1;
    							mt.mscript.setAnimUserState(mt.player);
    							timeOutCount = 0;
    							mt.mscript.SetIco2();
    							mt.scoreP1 = 0;
    							mt.scoreP2 = 0;
    							mt.RemoveMoney(mt.bid);							
							} else {																
								connectionTime = Time.time + 15f;
								FindMatch();							
							}															
						}						

						if (mt.mode == gameModes.emodes.champ || mt.fmode == gameModes.emodes.champ){
							
							timeOutCount++;							
							
							if (timeOutCount > 0){											
								ResetGameState();
								fox.LeaveRoom();
    							mt.mscript.matc.ResetState();
    							mt.mscript.matc.SetConnState(loc.get("prepare"));
    							mt.mscript.matc.SetConnect();
    							mt.mode = gameModes.emodes.ai;
    							mt.player = mt.eplayer.player1;
								mt.mscript.GetComponent<AI>().enabled = true;
    							mt.mscript.setAnimUserState(mt.player);
								timeOutCount = 0;
								mt.SetUser2("Guest",string.Empty,1,0,0,0,0,0,1,manager_skin.etype.easy.ToString(),"bot");
    							mt.mscript.matc.SetUser();
    							mt.mscript.SetIco2();
    							mt.scoreP1 = 0;
    							mt.scoreP2 = 0;
    							mt.RemoveMoney(mt.bid);
							} else {												
								connectionTime = Time.time + 15f;
								FindMatch();
							}
						}	
						
						// A friend invite only refreshes the lobby text and waits another 30
						// seconds, unless the lobby is dismissed.
						if (mt.mode == gameModes.emodes.friend && !mt.mscript.lobb.Dismiss){										
							mt.mscript.lobb.state.text = "Долгое ожидание";
							connectionTime = Time.time + 30f;
						}						
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Starts a fresh random match. It restarts the 30-second deadline, leaves any current room,
	/// clears connectOK for a new handshake, and raises a level of 0 to 1 before requesting the
	/// game.
	/// </summary>
	public static void FindMatch(){

		connectionTime = Time.time + 30f;		
		fox.LeaveRoom();		
		connectOK = false;
		if (mt.Layerlevel == 0){
						mt.Layerlevel =1;
				}
		fox.RandGame (mt.Layerlevel);
	}
	
}
