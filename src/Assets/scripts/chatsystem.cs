/*
 * Runs the quick-chat panel: a tap on this object opens or closes the phrase list, a tap on a
 * phrase button shows that phrase in the local bubble and streams its index, and ShowMessage shows
 * a received index in the other bubble.
 */
using UnityEngine;

public class chatsystem : MonoBehaviour {

	public Animator Mes1;
	public Animator Mes2;
	public TextMesh MesT1;
	public TextMesh MesT2;
	public Animator chat;
	public string[] mess;
	public GameObject[] bchat;
	public TextMesh[] bchattext;
	private bool isShow;

	// Use this for initialization
	void Start () {
		// bchattext and bchat must hold at least mess.Length entries, because the same index i
		// picks the phrase, its label and its button.
		for (int i = 0; i<mess.Length; i++) {
			bchattext[i].text =  loc.get(mess[i]);
		}

		if (mt.mode == gameModes.emodes.ai || mt.mode == gameModes.emodes.twoplayers) {
			gameObject.SetActive(false);
		}

	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0) && mt.clickLock == false) { //при нажатии на ЛКМ

			Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D[] hits = Physics2D.RaycastAll(p, Vector3.forward);

			foreach(RaycastHit2D hit in hits){
			if (hit.collider != null) { // если луч попал в данный обьект

				if(hit.collider.gameObject == gameObject && isShow == false){
					chat.SetTrigger("show");
					isShow = true;
				}
				else if(hit.collider.gameObject == gameObject && isShow == true){
					isShow = false;
					chat.SetTrigger("push");
				}

				if(isShow == true){
					for (int i = 0; i<mess.Length; i++) {
						if(hit.collider.gameObject == bchat[i]){
							isShow = false;
							chat.SetTrigger("push");
							MesT1.text = loc.get(mess[i]);
							Mes1.SetTrigger("show");
							streaming.AddActionMacro("chat:" + i + ":");
						}

					}
				}
			}
			}
		}
	
	}

	/// <summary>
	/// id indexes mess, so an id outside its range throws.
	/// </summary>
	public void ShowMessage(int id){

		MesT2.text = loc.get(mess[id]);
		Mes2.SetTrigger("show");
	}
}
