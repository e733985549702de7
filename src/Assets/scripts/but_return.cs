using System.Collections.Generic;
using UnityEngine;

public class but_return : MonoBehaviour {
	
	//***************************************************************
	
	public  AudioClip    click;		// звук нажатия на кнопку
	private Camera       cam;			// текущая камера
	
	/// <summary>
	/// isDialog asks for confirmation before leaving.
	/// </summary>
	public bool          isDialog;		// boll для запуска по кнопке "меню" диалогового окна которое спрашивает о завершения матча
	public bool   		 noEscape;		// bool для запрета закрытия окна
	public bool          showAD;		// показать рекламу

	public bool escape;
	
	
	//***************************************************************
	
	void Start () {
		
	}

	//***************************************************************
	
	void Update(){
		if (Input.GetKeyDown(KeyCode.Escape) && mt.clickLock == false && noEscape == false) { // если нажали ESC
			if (click != null) {
				AudioSource.PlayClipAtPoint (click, Vector3.zero, 0.3f); // звук на нажатие кнопки
			}
			
			// The same delayed open as a click, but only while noEscape is clear.
			Invoke ("open", 0.1f); // запуск скрипта с задержкой
		}

		// With escape set, Esc shows the yes/no dialog, and open runs only if it returns ok
		// (WinRes).
		if (escape) {

				if (Input.GetKeyDown (KeyCode.Escape) && mt.clickLock == false) { // если нажали ESC
						GameObject go = Instantiate (Resources.Load ("yesno"), Vector3.zero, new Quaternion ()) as GameObject;
						win gowin = go.GetComponent<win> ();
						gowin.OnResult += WinRes; // вызываем диалог
						gowin.SetWin (loc.get ("exit"), loc.get ("exitfull")); //устанавливаем его содержимое
				}
		}
		
		if (Input.GetMouseButtonDown (0) && mt.clickLock == false) { // если нажали ЛКМ и экран не заблокирован
			cam = Camera.main; 
				
			RaycastHit2D hit = Physics2D.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), Vector3.forward); // кидаем луч палером из главной камеры в координату курсора
			
			if (hit.collider!=null && hit.collider.gameObject == gameObject) { // если луч попал в данный обьект
				if (click!=null) {
					AudioSource.PlayClipAtPoint (click, Vector3.zero, 0.3f); // звук на нажатие кнопки
				}

				if (!isDialog) { // если не диалогове окно
					Invoke ("open", 0.1f); // запуск скрипта с задержкой
				} else { // иначе
					GameObject go = Instantiate (Resources.Load ("yesno"), Vector3.zero, new Quaternion ()) as GameObject;
					win gowin = go.GetComponent<win> ();
					gowin.OnResult += WinRes; // вызываем диалог
					gowin.SetWin (loc.get ("exit"), loc.get ("exitfull")); //устанавливаем его содержимое
				}
				
			}
		}
	}

	private void WinRes(win.eresult res)
	{
		if (res == win.eresult.ok) {
			open();
		}
	
	}

	//***************************************************************
	
	private void open(){
		if (showAD) { // если активирована реклама
			ads.ShowAdForce(); // показать рекламу
		}
		// fox.LeaveRoom and fox.LeftRoom are both called before any scene change.
		fox.LeaveRoom ();
		fox.LeftRoom ();
		if (mt.sreturn != null) { // если история передыдущих окно не пуста
			if(mt.sreturn.Count>0){ // количество окон в истории больше нуля
				
				// Walking backward, each entry equal to the one before it is removed, so the loop
				// never skips an entry. For example, [main_menu, shop, shop] becomes [main_menu,
				// shop].
				for(int i = mt.sreturn.Count-1; i>=0; i--){ // прочесываем список истории
					string s = mt.sreturn[i]; // название текущего окна
					if(i-1>=0){  // если мы не находимся в последнем окне то ...
						string sr = mt.sreturn[i-1]; // берем предыдущую запись из истории
						if(s == sr){ // и если она совпадает с текущей то ...
							mt.sreturn.RemoveAt(i); // удаляем повторяющуюся запись
						}
					}
				}
				
				// The last entry is popped and loaded: [main_menu, shop] loads shop and leaves
				// [main_menu].
				string ss = mt.sreturn[mt.sreturn.Count-1]; // получаем последний индекс для перехода
				mt.sreturn.RemoveAt( mt.sreturn.Count-1); // удаляем из истории запись перехода
				Application.LoadLevel (ss); // переходим на нужное окно
			} else if(mt.sreturn.Count == 0){ // если ущли глубоко в историю и не нашли не одного переходим в главное меню
				Application.LoadLevel ("main_menu");
			}
		}
		
		// Checked after the branch above, so it only runs when there was no history list at all.
		if (mt.sreturn == null) { // если нет истории
			mt.sreturn = new List<string>(); // инициализируем список истории
			Application.LoadLevel ("main_menu"); // на всякий случай переходим в главное меню
		}
	}	
}
