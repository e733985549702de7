/*
 * Posts a game-result message when this object is clicked, and posts again when an authentication
 * attempt reported by the shared SPFacebook singleton finishes without error. Start subscribes the
 * handler and OnDestroy removes it, so the singleton keeps no reference to this component after it
 * is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class fbpost : MonoBehaviour 
{
	void Start () 
	{
    SA_Singleton<SPFacebook>.instance.OnAuthCompleteAction += OnAuthFB;
	}
	
	void OnDestroy() 
	{
    SA_Singleton<SPFacebook>.instance.OnAuthCompleteAction -= OnAuthFB;
	}
	
	void Update () 
	{
    if (Input.GetMouseButtonDown(0)){    
    // The ray starts at the cursor's world position, so only the collider under the cursor counts;
    // clicks on other objects do nothing.
    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector3.forward);
    if (hit.collider!=null){
    if (hit.collider.gameObject==this.gameObject){
    this.gameObject.GetComponent<Animator>().SetTrigger("push");
	   SendPost();
    }}}
	}

    void SendPost()
    {
        Dictionary<string, string[]> query = new Dictionary<string, string[]>();
        query.Add("", new string[1] { "" });

        SA_Singleton<SPFacebook>.instance.PostWithAuthCheck(string.Empty, "https://www.facebook.com/games/minihockey/",
                                        loc.get("iwinto")+mt.sName+loc.get("withascoreof")+mt.sP1+":"+mt.sP2,
                                        loc.get("AnexcitinggameinHockey"), "<b>"+loc.get("Trytobeatme")+"</b>",
                                        "http://www.valratia.com/promotion/hockey/FBBANNER.jpg", "", "", "", query);
                                        
    }

	void OnAuthFB(FBResult res) {
	    // A failed authentication leaves the post unsent.
	    if (res.Error == null) SendPost();
	}
}
