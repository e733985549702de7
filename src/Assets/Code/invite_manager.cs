/*
 * Stays alive across scene loads and reacts to multiplayer invitations. A received invitation
 * opens a yes/no dialog, and accepting, either from that dialog or from the invitation box,
 * switches to friend mode and loads the "game" scene.
 */
using UnityEngine;

public class invite_manager : MonoBehaviour {

	private string inviteID;
	private string acceptInviteID;

	void Awake(){
		DontDestroyOnLoad(gameObject);
	}


	void Start () {
		GooglePlayInvitationManager.instance.RegisterInvitationListener();
		
		GooglePlayInvitationManager.ActionInvitationReceived += ActionInvitationReceived;
		GooglePlayInvitationManager.ActionInvitationAccepted += ActionInvitationAccepted;

		// Plain assignment replaces any earlier handler rather than adding one.
		GooglePlayRTM.ActionInvitationBoxUIClosed = ActionInvitationBoxUIClosed;

		
	}

	void ActionInvitationBoxUIClosed(AndroidActivityResult act){

		mt.clickLock = false;
		if(act.code == AdroidActivityResultCodes.RESULT_FIRST_USER || act.code == AdroidActivityResultCodes.RESULT_OK){
			Application.LoadLevel("game");
		}


	}
	
	void ActionInvitationReceived(GP_Invite invitation) {



		GameObject g = Instantiate(Resources.Load("yesno"),Vector3.zero,Quaternion.identity) as GameObject;
		win w = g.GetComponent<win>();
		w.OnResult+= Invite;
		w.SetWin(loc.get("invitation"),"<color=red>"+invitation.Participant.DisplayName+"</color>\n"+loc.get("invitationfull"));
		// Each received invitation overwrites inviteID, so the dialog answer applies to the most
		// recent invitation.
		inviteID = invitation.Id;
	}






	void ActionInvitationAccepted(GP_Invite invitation) {
		mt.mode = gameModes.emodes.friend;
		Application.LoadLevel("game");
		GooglePlayRTM.instance.AcceptInvitation(invitation.Id);
	}

	/// <summary>
	/// On ok, the current room is left before the game scene loads and the invitation is accepted;
	/// on no, the invitation is dismissed.
	/// </summary>
	void Invite(win.eresult res){
		if(res == win.eresult.ok){
			fox.LeaveRoom();
			acceptInviteID = inviteID;
			mt.mode = gameModes.emodes.friend;
			Application.LoadLevel("game");

			GooglePlayRTM.instance.AcceptInvitation(inviteID);
		}

		if(res == win.eresult.no){
			GooglePlayRTM.instance.DismissInvitation(inviteID);
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
}
