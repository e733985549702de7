/*
 * An exit button that hides itself when mt.isFacebook is set; a click on it turns off the main
 * camera, calls caltaza.Show(1, empty string) and forces an ad.
 */
using UnityEngine;using System.Collections;
public class exit_but : MonoBehaviour {
 Camera cam;
 void Start () {
 cam=Camera.main;
   if (mt.isFacebook){
   this.gameObject.SetActive(false);
   }
 }
 
 void Update () {
  if (Input.GetMouseButtonDown(0) && !mt.clickLock){    
    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector3.forward);
    if (hit.collider!=null){
    if (hit.collider.gameObject==this.gameObject){
    cam.gameObject.SetActive(false);
    caltaza.Show(1,string.Empty);
    ads.ShowAdForce();
    }
    }
   }
}
}
