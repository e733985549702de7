/*
 * A modal two-button window: it holds mt.clickLock while it exists, takes its texts through
 * SetWin, and a quarter second after a tap on a button passes ok or no to OnResult, which by
 * default is res, clearing the lock and destroying the window.
 */
using UnityEngine;

public class win:MonoBehaviour {

	public TextMesh title; // загаловок
	public TextMesh text; // описаниие
	public GameObject bYes; 			// кнопка согласия
	public GameObject bNo; 				// кнопка отказа
	public TextMesh yesText; // текст на кнопки
	public TextMesh noText; // текст на кнопки
	public bool isPush;

	public System.Action<eresult> OnResult;		// действия после закрытия данного окна
	public enum eresult{none=0, ok=1, no=2, }; // возможные варианты действие о очитка окна

	/// <summary>
	/// A caller that assigns its own OnResult replaces res, so it must call res itself to clear
	/// mt.clickLock and close the window.
	/// </summary>
	void Awake(){
		OnResult = res;
	}

	void Start () {
		mt.clickLock = true;
	}

	public void res(eresult result){
		mt.clickLock = false;
		Destroy (this.gameObject);
	}

	public void SetWin(string title, string text){
		SetWin (title, text, loc.get("yes"), loc.get("no"));
	}

	public void SetWin(string title, string text, bool isOk){
		SetWin (title, text, loc.get("ok"), loc.get("no"));
		bNo.SetActive (!isOk);
	}

	public void SetWin(string title, string text, string yes, string no){
		this.title.text = title;
		this.text.text = text;
		yesText.text = yes;
		noText.text = no;
	}

	void Update () {
		if (Input.GetMouseButtonDown (0) && !isPush) { // если нажали ЛКМ
			RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
			foreach(RaycastHit2D hit in hits){
				if(hit.collider.gameObject == bYes){
					// isPush is never reset, so after the first tap on a button the window ignores
					// every later tap.
					isPush = true;
					Invoke("yes",0.25f);
				}
				if(hit.collider.gameObject == bNo){
					isPush = true;
					Invoke("no",0.25f);
				}
			}
		}
	}

	private void yes(){
		OnResult (eresult.ok);
	}

	private void no(){
		OnResult (eresult.no);
	}
}
