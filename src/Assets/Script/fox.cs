/*
 * Keeps one SmartFox client connected to the game server named by mt.sip and turns its events into
 * the game's own: room events become room statuses for the registered streaming object, room
 * messages carry match data to it, and extension replies fill the friends list, pass search
 * results on or open an invitation prompt. Update creates the client and must keep calling
 * ProcessEvents, since listeners run only there. The static methods send the game's commands.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class fox : MonoBehaviour
{
	public class Users
	{
		public string Name;
		public int id;
		public bool online;
	}

	public static bool isLogin;
	/// <summary>
	/// Replaced by a new list on each "online" reply, so a list taken earlier keeps the old rows.
	/// </summary>
	public static List<Users> UserList = new List<Users>();
	public event Action<SFSObject> OnFindUsers;
	public event Action OnGetUsersOnline;

	/// <summary>
	/// Static and shared by every fox; null means there is no client, which makes Update try to
	/// connect again.
	/// </summary>
	static SmartFox sfs;
	static streaming stream;
	int inviteRoom;
	float retryTime;

	/// <summary>
	/// A second fox destroys itself, so mt.fox stays the first one, which survives scene loads;
	/// that one drops any client left in the static field so a fresh connection and login follow.
	/// </summary>
	void Awake () {
		if (mt.fox != null){
			Destroy(gameObject);
			return;
		}
		mt.fox = this;
		DontDestroyOnLoad(gameObject);
		GooglePlayRTM.ActionRoomUpdated += RoomUpdated;
		if (sfs != null) sfs.Disconnect();
		sfs = null;
		isLogin = false;
	}

	void Update () {
		// Example: an attempt at Time.time 12 sets retryTime to 17, and if OnConnection reports
		// failure sfs is null again, so the next attempt comes in the first frame after 17.
		if (sfs == null && mt.isSip && Time.time > retryTime){
			retryTime = Time.time + 5f;
			sfs = new SmartFox();
			sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
			sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
			sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
			sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
			sfs.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
			sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
			sfs.AddEventListener(SFSEvent.OBJECT_MESSAGE, OnObjectMessage);
			sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
			// A value like "host:9000" connects to port 9000 and a bare host to 9933; a port that
			// is not a number makes int.Parse throw.
			string[] adr = mt.sip.Trim().Split(':');
			sfs.Connect(adr[0], adr.Length > 1 ? int.Parse(adr[1]) : 9933);
		}
		if (sfs != null){
			sfs.ProcessEvents();
		}
	}

	void OnConnection (BaseEvent e) {
		if ((bool)e.Params["success"]){
			// With no id yet, the id saved by the last successful login is used.
			if (string.IsNullOrEmpty(mt.user1.id)){
				mt.user1.id = PlayerPrefs.GetString("autologin");
			}
			sfs.Send(new LoginRequest(mt.user1.id));
		} else {
			sfs = null;
		}
	}

	void OnConnectionLost (BaseEvent e) {
		sfs = null;
		isLogin = false;
	}

	void OnLogin (BaseEvent e) {
		isLogin = true;
		// The login name the server returns becomes the player's id, and the display name when
		// none is set; it is saved for the next login.
		mt.user1.id = (string)e.Params["name"];
		if (string.IsNullOrEmpty(mt.user1.name)){
			mt.user1.name = mt.user1.id;
		}
		PlayerPrefs.SetString("autologin", mt.user1.id);
		print("fox: logged in as " + mt.user1.id);
	}

	void OnRoomJoin (BaseEvent e) {
		// A room with more than one user counts as an active match, otherwise as still matching;
		// both reach streaming through RoomUpdated in the same form as Google Play room updates.
		Status((int)e.Params["users"] > 1 ? GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE : GP_RTM_RoomStatus.ROOM_STATUS_AUTO_MATCHING);
	}

	void OnUserEnterRoom (BaseEvent e) {
		Status(GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE);
	}

	void OnUserExitRoom (BaseEvent e) {
		if (stream != null){
			stream.LeftUser();
		}
	}

	void OnObjectMessage (BaseEvent e) {
		if (stream != null){
			stream.ReciveData(((SFSObject)e.Params["message"]).GetUtfString("data"));
		}
	}

	void OnExtensionResponse (BaseEvent e) {
		string cmd = (string)e.Params["cmd"];
		SFSObject prm = (SFSObject)e.Params["params"];
		// The reply's "users" array holds one [name, id, online] array per user.
		if (cmd == "online"){
			UserList = new List<Users>();
			ISFSArray us = prm.GetSFSArray("users");
			for (int i = 0; i < us.Size(); i++){
				Users u = new Users();
				u.Name = us.GetSFSArray(i).GetUtfString(0);
				u.id = us.GetSFSArray(i).GetInt(1);
				u.online = us.GetSFSArray(i).GetBool(2);
				UserList.Add(u);
			}
			if (OnGetUsersOnline != null) OnGetUsersOnline();
		}
		if (cmd == "find" && OnFindUsers != null){
			OnFindUsers(prm);
		}
		if (cmd == "invite"){
			inviteRoom = prm.GetInt("room");
			GameObject g = Instantiate(Resources.Load("yesno"), Vector3.zero, Quaternion.identity) as GameObject;
			win w = g.GetComponent<win>();
			w.OnResult += Invite;
			w.SetWin(loc.get("invitation"), "<color=red>" + prm.GetUtfString("name") + "</color>\n" + loc.get("invitationfull"));
		}
		if (cmd == "decline" && mt.mscript != null){
			mt.mscript.lobb.DismissInvite();
		}
	}

	void Invite (win.eresult res) {
		// Accepting leaves the current server room and loads the game scene in friend mode; the
		// answer with the room and the choice is sent either way.
		if (res == win.eresult.ok){
			LeaveRoom();
			mt.mode = gameModes.emodes.friend;
			Application.LoadLevel("game");
		}
		SFSObject o = new SFSObject();
		o.PutInt("room", inviteRoom);
		o.PutBool("yes", res == win.eresult.ok);
		Extension("answer", o);
	}

	void RoomUpdated (GP_RTM_Room room) {
		if (stream != null){
			stream.StatusRoom(room);
		}
	}

	void Status (GP_RTM_RoomStatus st) {
		GP_RTM_Room room = new GP_RTM_Room();
		room.status = st;
		RoomUpdated(room);
	}

	/// <summary>
	/// Server commands are dropped without error while there is no client.
	/// </summary>
	static void Extension (string cmd, SFSObject prm) {
		if (sfs != null){
			sfs.Send(new ExtensionRequest(cmd, prm));
		}
	}

	public static void SetStream (streaming s) {
		stream = s;
	}

	public static void RandGame (int level) {
		SFSObject o = new SFSObject();
		o.PutInt("level", level);
		Extension("rand", o);
	}

	public static void Send (string data) {
		if (sfs != null){
			SFSObject o = new SFSObject();
			o.PutUtfString("data", data);
			sfs.Send(new ObjectMessageRequest(o));
		}
	}

	public static void LeaveRoom () {
		if (sfs != null){
			sfs.Send(new LeaveRoomRequest());
		}
	}

	public static void LeftRoom () {
		GooglePlayRTM.instance.LeaveRoom();
	}

	public static void LoadUserInfo (string url) {
		if (!string.IsNullOrEmpty(url)){
			mt.pre.LoadImageUser2(url);
		}
	}

	public static void GetUsersOnline (string[] users) {
		SFSArray names = new SFSArray();
		foreach (string u in users){
			names.AddUtfString(u);
		}
		SFSObject o = new SFSObject();
		o.PutSFSArray("names", names);
		Extension("online", o);
	}

	public static void FindFriendsLike (string name, int offset) {
		SFSObject o = new SFSObject();
		o.PutUtfString("text", name);
		o.PutInt("offset", offset);
		Extension("find", o);
	}

	public static void SendInvite (int userId) {
		LeaveRoom();
		mt.mode = gameModes.emodes.friend;
		Application.LoadLevel("game");
		SFSObject o = new SFSObject();
		o.PutInt("id", userId);
		Extension("invite", o);
	}
}
