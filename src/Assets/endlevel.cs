/*
 * Drives the end-of-match screen: SetWinner and SetLoser first run Config to fill avatars, bid and
 * labels for the current mode, then play the cup and coin animations. In the champ mode a 5-second
 * Invoke leads to the next match after a win (NextGame) or back to the main menu after a loss
 * (Exit); otherwise the screen waits for clicks. Update handles the rematch button, whose press
 * flag allows one rematch request until Revans or Config clears it, and the add-friend button,
 * which keeps a comma-separated id list in PlayerPrefs under friendsList.
 */
using UnityEngine;using System.Collections;using System.Collections.Generic;using MiniJSON;using System.Linq;
public class endlevel : MonoBehaviour {
 public Animator cubok;
 public TextMesh text;
 public GameObject button;
 public TextMesh button_text;
 public GameObject back;
 public SpriteRenderer userIco1;
 public SpriteRenderer userIco2;
 public Animator moneys;
 public Animator message;
 public TextMesh message_text;
 /// <summary>
 /// True once a rematch was requested or the opponent left; while true, clicks on the rematch
 /// button only play the error animation.
 /// </summary>
 public bool press=false;
 public TextMesh bid;
 public GameObject but_addFriend;
 public TextMesh but_addFriend_text;
 public string id_friend;
 public GameObject but_facebook;
 public bool noRateMe;
 public bool isDisabSocialBut;
 public void SetWinner(){
 Config();
 cubok.SetTrigger("win");
 moneys.SetTrigger("win");
 text.text=loc.get("winner");
 
 if (mt.fmode==gameModes.emodes.champ){
 mt.mscript.endgame=false;
 mt.mscript.startgame=false;
 Invoke("NextGame",5);
 }
 else{
 
  if (mt.fmode!=gameModes.emodes.twoplayers && mt.fmode!=gameModes.emodes.ai){
  but_facebook.SetActive(true);
  }
 
  if (!noRateMe){
  // The counter grows on every non-champ win unless noRateMe is set, and the test is for exactly
  // 2, so the rating dialog appears once, on the second counted win.
  PlayerPrefs.SetInt("countWinGameToMessage",PlayerPrefs.GetInt("countWinGameToMessage")+1);
  if (PlayerPrefs.GetInt("countWinGameToMessage")==2){
  GameObject yesno=Instantiate(Resources.Load("yesno"),Vector3.zero,Quaternion.identity) as GameObject;
  yesno.GetComponent<win>().SetWin(loc.get("rateit"),loc.get("ratemedialog"),loc.get("rateit"),loc.get("ratelater"));
  yesno.GetComponent<win>().OnResult+=this.YesNO;
  }}
 }

 if (isDisabSocialBut){
 but_facebook.SetActive(false);
 }
 
 }//winner
 void YesNO(win.eresult res){
 if (res==win.eresult.ok){
 Application.OpenURL("market://details?id=com.sylazo.minihockey");
 }
 }
 public void SetLoser(){
 Config();
 cubok.SetTrigger("lose");
 moneys.SetTrigger("lose");
 text.text=loc.get("loser");
 if (mt.fmode==gameModes.emodes.champ){
  Invoke("Exit",5);
 }
 else{
  but_facebook.SetActive(false);
 }

 if (isDisabSocialBut){
 but_facebook.SetActive(false);
 }

 }
 public void Revans(){
 message.SetTrigger("on");
 message_text.text=loc.get("rematch");
 button_text.text=loc.get("accept");
 // Clears the lock so the next click on the button, now labelled accept, sends the rematch action
 // from Update.
 press=false; 
 }
 void NextGame(){
 mt.mscript.endgame=false;
 mt.mscript.startgame=false;
 mt.mscript.GetComponent<AI>().enabled=false;
 mt.mode=mt.fmode;
 mt.AI=false;
 streaming.connectionTime=Time.time+30;
 mt.fmode=gameModes.emodes.champ;
 fox.LeaveRoom();
 mt.mscript.matc.gameObject.SetActive(true);
 mt.mscript.matc.Winer();
 mt.mscript.GetComponent<streaming>().instance=false;
 this.gameObject.SetActive(false);
 }
 void Exit(){
 fox.LeaveRoom();
 Application.LoadLevel("main_menu");
 }
 public void UserLeft(){
 message.SetTrigger("on");
 message_text.text=loc.get("nexttime");
 this.button.SetActive(false);
 press=true;
 }
 void Config(){
  if (mt.user1.ico!=null){
  userIco1.sprite=mt.user1.ico;}
  if (mt.user2.ico!=null){
  userIco2.sprite=mt.user2.ico;}
 
  // Hides any message left from an earlier showing; in the ai and twoplayers modes UserLeft below
  // switches it back on, so this must come first.
  message.SetTrigger("off");
  bid.text=mt.bid.ToString();
  button_text.text=loc.get("rematch");
  press=false; 
  if (mt.mode==gameModes.emodes.ai ||  mt.mode==gameModes.emodes.twoplayers || mt.mode==gameModes.emodes.champ){this.button.SetActive(false);}
  // In these two modes no rematch is offered: the screen goes straight to the nexttime state with
  // press locked.
  if (mt.mode==gameModes.emodes.ai ||  mt.mode==gameModes.emodes.twoplayers){UserLeft();}
  if (mt.mode==gameModes.emodes.champ){back.SetActive(false);}
  
  id_friend=mt.user2.id;
  but_addFriend_text.text=loc.get("addfriend");
  if (mt.fmode==gameModes.emodes.ai ||  mt.fmode==gameModes.emodes.twoplayers){but_addFriend.SetActive(false);}
  
  List<string> fr=PlayerPrefs.GetString("friendsList").Split(',').OfType<string>().ToList();
  foreach (string i in fr){
  if (id_friend==i){
  but_addFriend.SetActive(false);
  }
  }
  if (isDisabSocialBut){
  but_facebook.SetActive(false);
  }
 }
 void Start () {
 
 }
 void Update () {
  if (Input.GetMouseButtonDown(0) && !mt.clickLock){    
    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector3.forward);
    if (hit.collider!=null){
    if (hit.collider.gameObject==button){
    if (press==false){
    streaming.AddActionMacro("revans:1:");
    mt.mscript.Revans();
    this.button.GetComponent<Animator>().SetTrigger("push");
    press=true;
    button_text.text=loc.get("wait");
    }
    else{
    this.button.GetComponent<Animator>().SetTrigger("error");
    }
    }
    if (hit.collider.gameObject==but_addFriend){
    List<string> fr=PlayerPrefs.GetString("friendsList").Split(',').OfType<string>().ToList();
    bool add=true;
    foreach (string i in fr){
    if (i==id_friend){
    add=false;
    }
    }
    if (add){
    but_addFriend.GetComponent<Animator>().SetTrigger("push");
    but_addFriend_text.text=loc.get("addedf");
    fr.Add(id_friend);
    //avatar
    string avatarData="noData";
    if (mt.user2.ico!=null){
    avatarData=streaming.ConvertByteDataToString(mt.user2.ico.texture.EncodeToPNG());}
    // The avatar is stored as a string made from the encoded PNG, or noData when the opponent has
    // no icon, with the name beside it under keys built from the id.
    PlayerPrefs.SetString("friendphoto-"+id_friend,avatarData);
    PlayerPrefs.SetString("friendname-"+id_friend,mt.user2.name);
    }
    // Rebuilds the stored list without empty entries, even when nothing was added: for example
    // ["a","b"] plus c gives "a b c ", which is trimmed and turned into "a,b,c".
    string friendList=string.Empty;
    foreach (string i in fr){
    if (i!=string.Empty){
    friendList=friendList+i+' ';
    }
    }
    friendList=friendList.Trim().Replace(" ",",");
    PlayerPrefs.SetString("friendsList",friendList);
    }
    
    }
  }
 }
}
