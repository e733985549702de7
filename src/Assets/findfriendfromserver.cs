/*
 * Searches the game server for users by name and shows them as friend cards in the scroll. Find
 * sends the query when the input has at least three characters and subscribes OnFind. OnFind
 * unsubscribes itself, builds a card for each returned user except the local one, and shows
 * noresult when the count is zero. The get flag stays true while a search is pending and keeps
 * Update from restyling the button meanwhile.
 */
using UnityEngine;using System.Collections;using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using MiniJSON;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
public class findfriendfromserver : MonoBehaviour {
 public scroll sc;
 public GameObject fcard;
 public InputField input;
 public GameObject but;
 public int count;
 public int soffset;
 public int offset;
 public bool get=false;
 public Animator reff;
 public GameObject noresult;
 // Use this for initialization
 void Start () {
 sc.sordByFriend=true;
 }
 void OnFind(SFSObject prm){
  reff.SetTrigger("off");
  mt.fox.OnFindUsers-=OnFind;
  ISFSArray Response=prm.GetSFSArray("users");
  count=prm.GetInt("findcount");
  soffset=prm.GetInt("offset");
  int getCount=prm.GetInt("count");
  get=false;  
  List<string> fr=PlayerPrefs.GetString("friendsList").Split(',').OfType<string>().ToList();
  if (getCount>0){
   for (int i=0; i<Response.Size(); i++){
   // Each user entry is an array holding the online flag, id, name and photo bytes at indexes 0 to
   // 3.
   ISFSArray user=Response.GetSFSArray(i);
   string id=user.GetUtfString(1);
   bool isadd=false;
   foreach (string j in fr){
   if (j==id){
   isadd=true;
   }
   }
   bool addeonline=user.GetBool(0);
   string nm=user.GetUtfString(2);
   ByteArray  photo=user.GetByteArray(3);
   if (mt.user1.id!=id){
   GameObject d=Instantiate(fcard,Vector3.zero,new Quaternion()) as GameObject;
   friend_card dd=d.GetComponent<friend_card>();
   dd.NamePlayer.text=nm.Replace(' ','\n');
   dd.id=id;
   dd.fid=id;
   // LoadImage replaces the 1x1 placeholder size with the size of the decoded image.
   Texture2D tex=new Texture2D(1,1);
   tex.LoadImage(photo.Bytes);
   dd.UserIco.sprite=dd.CreateSpriteFromTexture(tex);
   dd.added=true;
   dd.addeonline=addeonline;
   // isAdded marks users who are already in the saved friendsList.
   dd.isAdded=isadd;
   dd.transform.parent=sc.transform;
   }
   }
   }else{
   noresult.SetActive(true);
   }
   sc.OnEnable();
 }
 public void Find(){
 sc.Clear();
 string find=input.text;
 if (find.Length>2){
 noresult.SetActive(false);
 reff.SetTrigger("on");
 offset=0;
 // The handler is removed before it is added, so repeated searches never stack two OnFind
 // subscriptions.
 mt.fox.OnFindUsers-=OnFind;
 mt.fox.OnFindUsers+=OnFind;
 fox.FindFriendsLike(find,0);
 get=true;
 but.GetComponent<SpriteRenderer>().color=new Color32(255,255,255,255);
 }else{
 but.GetComponent<SpriteRenderer>().color=new Color32(255,255,255,150);
 }
 }
 void OnDestroy(){
 mt.fox.OnFindUsers-=OnFind;
 }
 void Update () {
  if (Input.GetMouseButtonDown(0) && !mt.clickLock){    
    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector3.forward);
    if (hit.collider!=null){
    if (hit.collider.gameObject==but){
    if (input.text.Length>2){    
    but.GetComponent<Animator>().SetTrigger("push");
    Find();
    }
    else{
    but.GetComponent<Animator>().SetTrigger("error");
    }
    }}}  
  if (get==false){
   // The button is at full alpha 255 for three or more characters and dimmed to 150 otherwise; for
   // example, "abc" lights it and "ab" dims it.
   if (input.text.Length>2){
   but.GetComponent<SpriteRenderer>().color=new Color32(255,255,255,255);
   }else{
   but.GetComponent<SpriteRenderer>().color=new Color32(255,255,255,150);   
   }
  }
 }
}
