// Stand-in for the Mobile Social Plugin's SPFacebook: no Facebook account here; it holds the friends and the
// invite's recipients it is given (none by default), prints posts and invites, and answers through the callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FacebookProfileImageSize { large }

public class FacebookUserInfo {
	public FacebookUserInfo(string id, string name, string picture = "") { this.id = id; this.name = name; this.picture = picture; }
	public string id { get; private set; }
	public string name { get; private set; }
	string picture;
	public string GetProfileUrl(FacebookProfileImageSize size) { return picture; }
}

public class FBAppRequestResult {
	public bool IsSucceeded { get { return Recipients.Count > 0; } }
	public List<string> Recipients { get; set; }
}

public class SPFacebook : SA_Singleton<SPFacebook> {
	public List<FacebookUserInfo> friendsList = new List<FacebookUserInfo>();
	public List<string> inviteRecipients = new List<string>();	// the friends the player would pick in Facebook's invite dialog
	public Action<FBResult> OnAuthCompleteAction = delegate {};
	public Action<FBResult> OnFriendsDataRequestCompleteAction = delegate {};
	public Action<FBAppRequestResult> OnAppRequestCompleteAction = delegate {};

	public void LoadFrientdsInfo(int limit) { OnFriendsDataRequestCompleteAction(new FBResult("")); }

	public void PostWithAuthCheck(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties) {
		Host.Output.WriteLine("[facebook] post " + linkName + " | " + linkCaption + " | " + link);
	}

	// the invite dialog answers in the next frame, as Facebook's dialog would
	public void SendInvite(string message, string title) {
		Host.Output.WriteLine("[facebook] invite: " + title + ", " + message);
		Invoke("InviteDone", 0);
	}
	void InviteDone() { OnAppRequestCompleteAction(new FBAppRequestResult { Recipients = new List<string>(inviteRecipients) }); }
}
