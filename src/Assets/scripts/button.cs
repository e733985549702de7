using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene-change button that pushes the current scene onto mt.sreturn, which but_return pops.
/// </summary>
public class button : MonoBehaviour {
	
	//***************************************************************
	
	public string scene;			// окно куда перейти
	public float invokeTime = 0.35f; // задержка
	public AudioClip click; // звук нажатия на кнопку
	public bool isLongTap;			// долгое нажатие
	private Camera cam;				// текущая камера
	public float tapTime; // таймер для избоания залипания 
	private bool select; // флаг выбора (тачнули маусдовн на кнопку)
	private Animator anim; // аниматор управляюший визуализацией кнопки
	
	public bool push; // запрет на повторное нажатие
	public bool push2;
	
	//***************************************************************
	
	void Start () {
		anim = GetComponent<Animator> (); // получм аниматор
	}
	
	//***************************************************************
	
	void Update () {
		
		if (Input.GetMouseButtonDown (0) && mt.clickLock == false) { //при нажатии на ЛКМ
			// Any press anywhere restarts the tap window. The raycast below decides whether this
			// button was hit.
			tapTime = Time.time + 0.2f; // задаем переменной текущее временя плюм 200 миллисекунд
			select = true; // и устанавливаем флаг "я нажат"
		}

		if (Input.GetMouseButtonUp (0) && mt.clickLock == false) { //при поднятии ЛКМ
			select = false; // устанавливаем флаг - кнопка отпущена
		}




		// A release within 0.2 s keeps firing this check on each frame until the window closes.
		// isLongTap fires while the button is held.
		if (((!select && tapTime > Time.time) || (select && isLongTap)) &&  push == false) { // если просто кликнули по кнопки или долго тапутли по кнопке
			if(push==false){
				cam = Camera.main; // запрос камеры
				RaycastHit2D hit = Physics2D.Raycast (cam.ScreenToWorldPoint (Input.mousePosition), Vector3.forward); // луч из камеры
				if (hit.collider != null && hit.collider.gameObject == gameObject && push == false) { // если луч попал в данный обьект
					if (click != null) {
						AudioSource.PlayClipAtPoint (click, Vector3.zero, 0.3f); // звук на нажатие кнопки
					}
					if(anim!=null){
						anim.SetTrigger("push"); // вытолнение анимации
					}
					Invoke ("open", invokeTime); // запуск скрипта с задержкой
					fox.LeaveRoom();
					// Moves the window into the past and clears select so the same tap does not
					// fire again.
					tapTime = Time.time - 0.1f;
					select = false;
					push = true;
				}
			}
		}
		// push is set and push2 follows in the same frame. Both clear on the next frame, so a held
		// long tap fires every second frame.
		if (push == true && push2 == false) {
			push2 = true;
		} else if (push == true && push2 == true) {
			push = false;
			push2 = false;
		}
	}
	
	//***************************************************************
	
	private void open(){
		if (mt.sreturn == null) { // если нет истории
			mt.sreturn = new List<string>(); // инициализируем список истории
		}
		
		// Records where to return before loading the target scene.
		mt.sreturn.Add(Application.loadedLevelName); // записываем в историю текуйщее окно
		Application.LoadLevel (scene); // переходм зависимости от scene
	}
}
