/*
 * Fills a scroll list with Facebook friend cards when the provider is fb, and otherwise destroys
 * itself. The friends request from Start returns in OnFriendsDataLoaded, which builds the cards
 * and pays a bonus for each card that matches a stored invite. It then asks the game server which
 * card ids are online, and SetOnline marks the cards. Clicking but sends a Facebook invite, and
 * OnAppRequestCompleteAction records the recipients in the ivite_friends PlayerPrefs string so a
 * later load can reward them. The friends, online and invite handlers each unsubscribe themselves
 * when called.
 */
using UnityEngine;
using Facebook.MiniJSON;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class fbfriends : MonoBehaviour {
 public scroll sc;
 public GameObject fcard;
 public GameObject but;
 public Animator reff; 
 void Start () {
  if (mt.provider=="fb"){
  transform.parent=sc.transform;
  SA_Singleton<SPFacebook>.instance.OnFriendsDataRequestCompleteAction+=OnFriendsDataLoaded;
  SA_Singleton<SPFacebook>.instance.LoadFrientdsInfo(100);
  reff.SetTrigger("on");
  }
  else{  
  Destroy(this.gameObject);
  }
 }
 void OnFriendsDataLoaded(FBResult res){
            // The handler runs only once: it is removed on arrival, and again in OnDestroy in case
            // the answer never comes.
            SA_Singleton<SPFacebook>.instance.OnFriendsDataRequestCompleteAction -= OnFriendsDataLoaded;
            if(res.Error == null) {
          
              // The stored invite list ends with a comma, so Split yields a trailing empty entry,
              // which is filtered out here.
              string[] ifr=PlayerPrefs.GetString("ivite_friends").Split(',');
              List<string> invitedFriends=new List<string>();
              foreach(string i in ifr){
              if (i!=string.Empty){
              invitedFriends.Add(i);
              }
              }
        
              sc.enabled=false;
              string[] ids=new string[SA_Singleton<SPFacebook>.instance.friendsList.Count];
              
              int j=0;
              foreach(FacebookUserInfo i in SA_Singleton<SPFacebook>.instance.friendsList){
              GameObject f=Instantiate(fcard,Vector3.zero,new Quaternion()) as GameObject;
              friend_card e=f.GetComponent<friend_card>();
              // The fb_id prefix makes card ids match both the invite entries and the user names
              // that the server reports in SetOnline.
              e.id="fb_id"+i.id;
              e.NamePlayer.text=i.name.Replace(" ","\n");
              e.fid=i.id.ToString();
              e.urlToPhoto=i.GetProfileUrl(FacebookProfileImageSize.large);
              e.transform.parent=sc.transform;
              ids[j]=e.id;
              j++;
              
              // Each invite entry that matches this card pays 500 coins once: the entry is blanked
              // so it cannot match again, and it is left out when the list is saved below.
              for (int g=0; g<invitedFriends.Count; g++){
              if (invitedFriends[g]==e.id){
              win w=(Instantiate(Resources.Load("ok"),Vector3.zero,new Quaternion())as GameObject).GetComponent<win>();
              w.SetWin("Бонус","За приглашение\nвы получаете бонус\n<color=red>500 монет</color>");
              mt.AddMoney(500);
              invitedFriends[g]=string.Empty;
              }
              }
              
              }
              
              sc.enabled=true;
              GetOnline(ids);
              
              // For example, a stored "fb_idA,fb_idB," with friend A in the list pays for A and
              // saves "fb_idB,".
              string saveInvitedFriends=string.Empty;
              foreach (string i in invitedFriends){
              if (i!=string.Empty){
              saveInvitedFriends=saveInvitedFriends+i+',';
              }
              }
              PlayerPrefs.SetString("ivite_friends",saveInvitedFriends); 
              
 
            }else {
                print ("Opps, friends data load failed, something was wrong");
            }
 }
 void GetOnline(string[] users){
 // The handler is subscribed before the request, so it is in place when the reply arrives.
 mt.fox.OnGetUsersOnline+=SetOnline;
 fox.GetUsersOnline(users);
 }
 void OnDestroy(){
 sc.OnEnable();
 SA_Singleton<SPFacebook>.instance.OnFriendsDataRequestCompleteAction-=OnFriendsDataLoaded;
 if (mt.fox!=null){
 mt.fox.OnGetUsersOnline-=SetOnline;
 }
 }
  void SetOnline(){
 reff.SetTrigger("off");
 mt.fox.OnGetUsersOnline-=SetOnline;
   // Matches each child card to the server's user list by comparing the card id with the user
   // Name, then copies the server id into fid and sets the online state; a card with no match
   // keeps its Facebook id in fid.
   foreach(Transform i in sc.gameObject.transform){
   friend_card w=i.GetComponent<friend_card>();
     foreach (fox.Users m in fox.UserList){
       if (w.id==m.Name){
       w.fid=m.id.ToString();
       if (m.online){
       w.setOnline();
       }
       else{
       w.SetOffline();
       }
       }
     }  
   }
   sc.OnEnable();
 }
 void OpenInvite(){
 string message = "Play with friends";
 string title = "Play with me";
 SA_Singleton<SPFacebook>.instance.SendInvite(message, title);
 // The handler is added after SendInvite and removed at its own end, whether the request succeeded
 // or failed.
 SA_Singleton<SPFacebook>.instance.OnAppRequestCompleteAction += OnAppRequestCompleteAction;
 }
 void OnAppRequestCompleteAction(FBAppRequestResult result){
              string[] ifr=PlayerPrefs.GetString("ivite_friends").Split(',');
              List<string> invitedFriends=new List<string>();
              foreach(string i in ifr){
              if (i!=string.Empty){
              invitedFriends.Add(i);
              }
              }
 if(result.IsSucceeded) {
            
            // Only recipients not already in the loaded friends list are stored, each once, with
            // the fb_id prefix so that OnFriendsDataLoaded can match them later.
            foreach(string i in result.Recipients) {
            bool add=true;
            foreach (FacebookUserInfo j in SA_Singleton<SPFacebook>.instance.friendsList){
            if (j.id==i){
            add=false;
            }
            }
            if (add){
            
            bool addiv=true;
            foreach(string j in invitedFriends){
            if ("fb_id"+i==j){
            addiv=false;
            }
            }
            if (addiv){
            invitedFriends.Add("fb_id"+i);
            }

            }
            }
            
            string saveInvitedFriends=string.Empty;
            foreach (string i in invitedFriends){
            // Every entry, including those kept from before, is written with a trailing comma, for
            // example "fb_idA,fb_idB,".
            saveInvitedFriends=saveInvitedFriends+i+',';
            }
            PlayerPrefs.SetString("ivite_friends",saveInvitedFriends);
            
            } else {
            
            print("App request has failed");
            }
 SA_Singleton<SPFacebook>.instance.OnAppRequestCompleteAction -= OnAppRequestCompleteAction;
 }
 void friendsInstalled(FBResult res){
            if (res.Error == null) {
            var dict = Json.Deserialize(res.Text) as Dictionary<string, object>;
            List<object> friends = (List<object>)dict["data"];
            sc.enabled=false;
                foreach(object friend in friends) {
                   Dictionary<string, object> profile = (Dictionary<string, object>)friend;
                   GameObject f=Instantiate(fcard,Vector3.zero,new Quaternion()) as GameObject;
                   friend_card e=f.GetComponent<friend_card>();
                   // Cards built here use the raw id without the fb_id prefix, so they do not
                   // match stored invites or server names.
                   e.id=profile["id"].ToString();
                   e.NamePlayer.text=profile["name"].ToString().Replace(" ","\n");
                   e.fid=e.id;
       
                // Each value under picture supplies a url that overwrites urlToPhoto, so the last
                // one wins.
                foreach (KeyValuePair<string,object> pair in profile["picture"] as Dictionary <string,object>) {
                 Dictionary<string, object> pict = pair.Value as Dictionary<string, object>;
                 e.urlToPhoto=pict["url"].ToString();                            
        
             }

                e.transform.parent=sc.transform;
                }
            sc.enabled=true;

            } else {
                print("Error: " + res.Error);
            }
 }
 
 void Update () {
  if (Input.GetMouseButtonDown(0)){    
    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector3.forward);
    if (hit.collider!=null){
    if (hit.collider.gameObject==but){
    OpenInvite();
    }}}
 }
}
