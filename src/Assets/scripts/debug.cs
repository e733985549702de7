/*
 * Writes a live status panel into deb. Other code pushes connection, ping, lag and room values
 * through the static setters. While isDebug is on, the text is rebuilt each frame from those
 * values, the current game modes and the match script state.
 */
using UnityEngine;

public class debug : MonoBehaviour {

	public TextMesh deb;
	public bool isDebug;
	public bool isDebugOld;
	
	public static float connectionTime;
	public static float pingTime;
	public static gameModes.emodes gameMode;
	public static gameModes.emodes fGameMode;
	public static GP_RTM_Room gPRoom;
	public static float lag;

	public static void SetTimeConnection(float connection_Time){
		connectionTime = connection_Time;
	}

	public static void SetTimePing(float ping_Time){
		pingTime = ping_Time;
	}

	public static void SetTimeLag(float lag_Time){
		lag = lag_Time;
	}

	public static void SetRoomStatus(GP_RTM_Room status){
		gPRoom = status;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Clears the text once whenever isDebug changes, so turning it off leaves an empty panel
		// rather than the last frame's text.
		if (isDebug != isDebugOld) {
			deb.text = string.Empty;
			isDebugOld = isDebug;
		}

		if (isDebug == true) {
			deb.text = string.Empty;
			gameMode = mt.mode;
			fGameMode = mt.fmode;
			deb.text+="Player: " + mt.player + "\n";
			deb.text+="Game Mode: " + gameMode + "\n";
			deb.text+="Force Game Mode: " + fGameMode + "\n";
			// Shows at least two integer digits and one decimal, so 5.27 becomes 05.3.
			deb.text+="Connection Time: " + connectionTime.ToString("#######00.0").Trim() + "\n";
			deb.text+="Ping Time: " + pingTime.ToString("#######0.0").Trim() + "\n";
			
			if(mt.mscript!=null){
				deb.text+="Start Game: " + mt.mscript.startgame + "\n";
				deb.text+="End Game: " + mt.mscript.endgame + "\n";
				deb.text+="Stream Instance: " + mt.mscript.GetComponent<streaming>().instance + "|" + streaming.connectOK + "\n";
			}
			deb.text+="LAG: " + lag.ToString ("#######0.0#").Trim () + "\n";
			deb.text+="Max Goal: " + mt.maxGoals + "\n";
		}


	}
}
