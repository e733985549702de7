/*
 * A persistent start-up object: it grants a once-a-day bonus, loads sound settings and stats,
 * keeps the screen awake and requests the server address, then reacts to the Google Play
 * connection result. The first successful connection spawns the invite and billing managers and
 * starts a version check, and a version mismatch shows a dialog that leaves the game offline.
 */
using UnityEngine;
using System.Collections;
using System;

public class connection : MonoBehaviour {
	public TextMesh debug;
	private string inviteID;
	private string acceptInviteID;
	private bool create;
	public GameObject inviteManager;
	public GameObject billingManager;
	public int version;
	public string market;
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
		
		GooglePlayConnection.ActionConnectionResultReceived += ACRR; // делегат на проверку соединения с плеящ маркетом
		GooglePlayConnection.instance.connect();
		
		mt.LoadSoundSetting(); // загрузка настроек звука
		// The key includes the date, so each calendar day gets its own key and the 200 bonus is
		// granted at most once a day on this device.
		string autodate = DateTime.Now.ToString("MM/dd/yyyy");
		if (PlayerPrefs.GetString("date"+autodate) != autodate) {
			PlayerPrefs.SetString("date"+autodate, autodate);
			mt.AddMoney(200);
			mt.sound = true;
			mt.music = true;
			mt.SaveSoundSetting();
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep; // отключение таймера экрана
		mt.LoadUserStat();
		StartCoroutine (downip ());
	}

	private void ACRR(GooglePlayConnectionResult result) // проверка связности с плейн маркетом
	{
		if (result.code==GooglePlayConnectionResultCode.SUCCESS) {
			if (mt.online == false) {
				mt.online = true;
				mt.LoadUserStat();
				fox.LeaveRoom();
				// The create flag keeps the managers from being spawned again if the connection
				// drops and later succeeds.
				if (create == false) {
				Instantiate(inviteManager, Vector3.zero, new Quaternion());
				Instantiate(billingManager, Vector3.zero, new Quaternion());
					create = true;
					StartCoroutine(checkversion());
				}
				} 
			mt.online = true;
		} else {
			mt.online = false;
			mt.LoadUserStat();
		}
		
	}

	private IEnumerator checkversion(){
		WWW www = new WWW("http://updates.example/promotion/version.txt");
		yield return www;
		if (www.error == null) {
			// A mismatch with the version field marks the game offline at once; the dialog answer
			// only decides whether the market page opens.
			if (int.Parse (www.text) != version) {
			AndroidDialog dialog = AndroidDialog.Create(loc.get("update"), loc.get("new_version"), loc.get("update"), loc.get("offline"));  // создать диалоговое окно
			dialog.OnComplete += OnInvDialogComplete; // реакция на нажатие кнопки
				mt.online = false;
		}
		}
	}

	private IEnumerator downip(){
		WWW www = new WWW("http://updates.example/promotion/minihserver.txt");
		yield return www;
		if (www.error == null) {
			// isSip is set only when the download succeeds, so sip holds a downloaded value only
			// when isSip is true.
			mt.isSip = true;
			mt.sip = www.text;
		}
	}

	private void OnInvDialogComplete(AndroidDialogResult result) // реакция на допросное окно
	{
		switch(result)
		{
		case AndroidDialogResult.YES:
			mt.online = false;
			Application.OpenURL(market);
			break;
		case AndroidDialogResult.NO:
			mt.online = false;
			break;
			
		}
		
		
	}
	
	// Update is called once per frame
	void Update () {
	

			
	
	}
}
