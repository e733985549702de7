/*
 * Shows a modal code-entry keypad that sets mt.clickLock while it exists, so input handlers that
 * check the lock ignore taps. Digit keys build an entry of up to seven characters in tcText. OK or
 * cancel plays the out animation, and 0.25 s later yes checks the entry against code1, code2 and
 * several literal codes before it reports a result. Each result goes through OnResult, which by
 * default calls res to release the lock and destroy the window.
 */
using UnityEngine;


public class codeEnter:MonoBehaviour {

	public TextMesh tYes; // текст на кнопки
	public TextMesh tNo; // текст на кнопки

	public TextMesh tTitle; // загаловок
	public TextMesh tText; // описаниие
	public TextMesh tcText; // полученный код

	public GameObject bYes; 			// кнопка согласия
	public GameObject bNo; 				// кнопка отказа

	public GameObject b1; 				// кнопка 
	public GameObject b2; 				// кнопка 
	public GameObject b3; 				// кнопка 
	public GameObject b4; 				// кнопка 
	
	public  AudioClip    click;			// звук нажатия на кнопку
	private Camera       cam;			// текущая камера
	public bool isPush;

	/// <summary>
	/// Awake sets this to res, so a caller that adds a handler with += still gets the lock released
	/// and the window destroyed, while assigning with = would drop that.
	/// </summary>
	public System.Action<eresult> OnResult;		// действия после закрытия данного окна
	public enum eresult{none=0, ok=1, no=2, }; // возможные варианты действие о очитка окна

	public string code1;
	public string code2;

	void Awake(){
		OnResult = res;
	}

	void Start () {
		mt.clickLock = true;

		float s = Camera.main.orthographicSize;
		
		// The scale follows the camera size: an orthographic size of 2.99 gives scale 1, and a
		// size of 5 gives about 1.67.
		float ss = s / 2.99f;
		
		transform.localScale = new Vector3 (ss, ss, ss);
		
		SetWin ();
	}
	
	
	public void res(eresult result){
		mt.clickLock = false;
		
		Destroy (this.gameObject);
	}
	
	public void SetWin(){
		tYes.text = loc.get("ok");
		tTitle.text = loc.get("entercode");
		tText.text = loc.get("code");
	}
	//***************************************************************
	
	void Update () {
		if (Input.GetMouseButtonDown (0)) { // если нажали ЛКМ 
			cam = Camera.main; 
				
			RaycastHit2D[] hits = Physics2D.RaycastAll(cam.ScreenToWorldPoint(Input.mousePosition), Vector3.forward); // кидаем луч палером из главной камеры в координату курсора
			foreach(RaycastHit2D hit in hits){
				// Once OK or cancel is pressed, isPush blocks every key, so taps during the 0.25 s
				// close delay can't queue a second yes or no call.
				if (hit.collider != null && isPush == false) {
					if(hit.collider.gameObject == b1){
						// The entry is capped at seven characters; with seven already typed, the
						// key plays its error trigger instead of adding a digit.
						if(tcText.text.Length<7){
							tcText.text += "1";
							b1.GetComponent<Animator>().SetTrigger("push");
						} else {
							b1.GetComponent<Animator>().SetTrigger("error");
						}
					}
				
					if(hit.collider.gameObject == b2){
						if(tcText.text.Length<7){
							tcText.text += "2";
							b2.GetComponent<Animator>().SetTrigger("push");
						}else {
							b2.GetComponent<Animator>().SetTrigger("error");
						}
					}

					if(hit.collider.gameObject == b3){
						if(tcText.text.Length<7){
							tcText.text += "3";
							b3.GetComponent<Animator>().SetTrigger("push");
						}else {
							b3.GetComponent<Animator>().SetTrigger("error");
						}
					}

					if(hit.collider.gameObject == b4){
						if(tcText.text.Length<7){
							tcText.text += "4";
							b4.GetComponent<Animator>().SetTrigger("push");
						}else {
							b4.GetComponent<Animator>().SetTrigger("error");
						}
					}

					if(hit.collider.gameObject == bYes){
						isPush = true;
						bYes.GetComponent<Animator>().SetTrigger("push");
						
						GetComponent<Animator>().SetTrigger("out");
						
						Invoke("yes",0.25f);
					}
					
					if(hit.collider.gameObject == bNo){
						isPush = true;
						bNo.GetComponent<Animator>().SetTrigger("push");
						GetComponent<Animator>().SetTrigger("out");

						Invoke("no",0.25f);
					}
				}
			}
		}
	}
	
	private void yes(){
		// The checks are separate ifs rather than else-if, so each matching branch runs; an entry
		// that matches nothing grants nothing but still closes the window below.
		if (tcText.text == code1) {
			billing_manager.GetStartUp();
			billing_manager.GetFlags();
			// Records in PlayerPrefs that this bonus code was redeemed, under a key built from the
			// code itself.
			PlayerPrefs.SetString("Bonus"+code1, "get");
			if (click!=null) {
				AudioSource.PlayClipAtPoint (click, Vector3.zero, 0.3f); // звук на нажатие кнопки
			}
			openOK();
		}

		if (tcText.text == code2) {
			billing_manager.GetStartUp();
			PlayerPrefs.SetString("Bonus"+code2, "get");
			if (click!=null) {
				AudioSource.PlayClipAtPoint (click, Vector3.zero, 0.3f); // звук на нажатие кнопки
			}
			openOK();
		}
		
		if (tcText.text == "1122222") {
			if (click!=null) {
				AudioSource.PlayClipAtPoint (click, Vector3.zero, 0.3f); // звук на нажатие кнопки
			}
			mt.AddMoney(10000);
			openOK();
		}
		
		if (tcText.text == "1122333") {
			if (click!=null) {
				AudioSource.PlayClipAtPoint (click, Vector3.zero, 0.3f); // звук на нажатие кнопки
			}
			mt.total_exp = 10000;
			mt.Add_exp(0);
			openOK();
		}

		if (tcText.text == "1144321") {
			if (click!=null) {
				AudioSource.PlayClipAtPoint (click, Vector3.zero, 0.3f); // звук на нажатие кнопки
			}
			mt.user1.wins = 1385;
			mt.user1.countgames = 2045;
			mt.user1.fwins = 330;
			mt.user1.goals = 1980;
			mt.AddFWins();
			mt.AddCountGames();
			mt.AddGoals();
			mt.AddWins();
			mt.total_exp = 42500;
			mt.current_exp = 42500;
			mt.Add_exp(50);

		}

		// Every entry reaches this line, matched or not, so the keypad closes after OK.
		OnResult (eresult.ok);
	}

	private static void openOK(){
		// Sets the editor_lock preference to 1, which the editor_lock component reads to enable
		// its button whatever the player's level.
		PlayerPrefs.SetInt("editor_lock", 1);
		GameObject go = Instantiate (Resources.Load ("ok"), Vector3.zero, new Quaternion ()) as GameObject;
		win gowin = go.GetComponent<win> ();
		gowin.SetWin (loc.get("senk"), loc.get("сodesucs"), true);
	}
	
	private void no(){
		OnResult (eresult.no);
	}
}
