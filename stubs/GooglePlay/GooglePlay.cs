// Stand-in for the Android Native plug-in's Google Play Games services (sign-in, real-time rooms, invitations).
// No Google service here: sign-in succeeds; the invitation box closes with RESULT_OK and leaves the room INVITING;
// invitations reach the game only when the host delivers them (Deliver), as Google's push would.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GooglePlayConnectionResultCode { SUCCESS }
public class GooglePlayConnectionResult { public GooglePlayConnectionResultCode code; }

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection> {
	public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	public void connect() {
		SA_Events.Live(ref ActionConnectionResultReceived)?.Invoke(new GooglePlayConnectionResult { code = GooglePlayConnectionResultCode.SUCCESS });
	}
}

public enum AdroidActivityResultCodes { RESULT_OK, RESULT_FIRST_USER }
public class AndroidActivityResult { public AdroidActivityResultCodes code; }

public enum GP_RTM_RoomStatus { ROOM_VARIANT_DEFAULT, ROOM_STATUS_INVITING, ROOM_STATUS_AUTO_MATCHING, ROOM_STATUS_CONNECTING, ROOM_STATUS_ACTIVE, ROOM_STATUS_REFUSE }
public class GP_RTM_Room { public string id; public GP_RTM_RoomStatus status; }
public class GP_Participant { public string DisplayName; }
public class GP_Invite { public string Id; public GP_Participant Participant; }

public class GooglePlayRTM : SA_Singleton<GooglePlayRTM> {
	public static Action<AndroidActivityResult> ActionInvitationBoxUIClosed;
	public static Action<GP_RTM_Room> ActionRoomUpdated;
	public GP_RTM_Room currentRoom = new GP_RTM_Room();
	public List<string> dismissed = new List<string>();

	// Google reports a room change a moment later, as a new room object (streaming.StatusRoom compares rooms by reference)
	void SetRoom(string id, GP_RTM_RoomStatus status) {
		currentRoom = new GP_RTM_Room { id = id, status = status };
		Invoke("RoomUpdated", 0.5f);
	}
	void RoomUpdated() { SA_Events.Live(ref ActionRoomUpdated)?.Invoke(currentRoom); }
	/// <summary>
	/// minPlayers and maxPlayers are ignored and no invitation screen is shown, unlike the plug-in,
	/// which opens Google's.
	/// </summary>
	public void OpenInvitationBoxUI(int minPlayers, int maxPlayers) {
		SetRoom("room" + Time.frameCount, GP_RTM_RoomStatus.ROOM_STATUS_INVITING);
		SA_Events.Live(ref ActionInvitationBoxUIClosed)?.Invoke(new AndroidActivityResult { code = AdroidActivityResultCodes.RESULT_OK });
	}
	public void AcceptInvitation(string invitationId) { SetRoom(invitationId, GP_RTM_RoomStatus.ROOM_STATUS_CONNECTING); }
	/// <summary>
	/// Only records the id, while the plug-in sends the dismissal to Google.
	/// </summary>
	public void DismissInvitation(string invitationId) { dismissed.Add(invitationId); }
	public void LeaveRoom() {
		if (currentRoom.status != GP_RTM_RoomStatus.ROOM_VARIANT_DEFAULT) SetRoom(null, GP_RTM_RoomStatus.ROOM_VARIANT_DEFAULT);
	}
}

public class GooglePlayInvitationManager : SA_Singleton<GooglePlayInvitationManager> {
	public static Action<GP_Invite> ActionInvitationReceived;
	public static Action<GP_Invite> ActionInvitationAccepted;
	bool listening;
	public void RegisterInvitationListener() { listening = true; }

	// host side: Google delivers an invitation from `name` (accepted: the player already accepted it from the notification)
	public static void Deliver(string id, string name, bool accepted = false) {
		if (!instance.listening) return;
		GP_Invite inv = new GP_Invite { Id = id, Participant = new GP_Participant { DisplayName = name } };
		(accepted ? SA_Events.Live(ref ActionInvitationAccepted) : SA_Events.Live(ref ActionInvitationReceived))?.Invoke(inv);
	}
}
