/*
 * Lays out its child objects in a horizontal row and scrolls it by dragging inside tapZone, by
 * holding left_but or right_but, and by momentum after release. Everything moves through one
 * offset x: each item sits at x + i * width in list order, so sorting gbs reorders the row. When
 * the row passes leftPos or rightPos, or an item is tapped, a 0.2 second lerp moves x to a target.
 * Items outside invisleft..invisright are deactivated unless isDisabShow is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class scroll : MonoBehaviour {

	public float width = 1f;
	public List<GameObject> gbs;
	public float x = 0f, len = 0f;
	public Vector3 mp, oldmp;
	public bool select = false;
	public float minS, maxS;
	public bool isLerp = false;
	public Vector2 start, end;
	public float tLerp;
	public float timeTap;
	public bool isCenter = false;
	public Rect tapZone;
	public bool isDebug;
	public float leftPos, rightPos;
	public float invisleft, invisright;
	public float inert;
	public Vector3 oldmpiner;
	public int isIner = 0;

	public bool isShow = false;
	public bool Init = false;

	public bool sordByID = false;
	public bool sordByCoins = false;
	public bool sordByFriend = false;

	public bool isStore = false;
	public bool isDisabShow = false;

	public bool dirtSort = false;

	public GameObject left_but, right_but;

	void Start () {
		gbs = new List<GameObject>();

		int i = 0;
		foreach(Transform t in transform){
			gbs.Add(t.gameObject);
			// Children are first placed at i * width in hierarchy order; the sorted list is placed
			// again below, relative to leftPos.
			gbs[i].transform.position = new Vector2(i * width, gbs[i].transform.position.y);
			i++;
		}

		if(sordByID)
			gbs.Sort(CompareID);
		if(sordByCoins)
			gbs.Sort(CompareCoins);
		if(sordByFriend)
			gbs.Sort(CompareFriends);

		// len is the distance from the first item to the last: 5 items of width 2 give 8.
		len = gbs.Count * width - width;

		leftPos = Camera.main.ScreenToWorldPoint(new Vector2(0f, 0f)).x + width / 2f;
		invisleft = Camera.main.ScreenToWorldPoint(new Vector2(0f, 0f)).x - width;
		invisright = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0f)).x + width;		
		// rightPos is the lowest x before snapping back: with len 8 and leftPos -2.5 it is -5.5,
		// which puts the last item at 2.5.
		rightPos = (len + leftPos) * -1f;

		x = leftPos;

		i = 0;
		if(sordByID)
			gbs.Sort(CompareID);
		if(sordByCoins)
			gbs.Sort(CompareCoins);
		if(sordByFriend)
			gbs.Sort(CompareFriends);
		foreach(GameObject g in gbs){
			gbs[i].transform.position = new Vector2(x + i * width, gbs[i].transform.position.y);
			i++;
		}

		if(Init)
			show();

		// FirstShow runs last and moves the row to x = 100, far to the right, culling the items
		// that fall outside the visible bounds.
		FirstShow();
	}
	public void OnEnable(){
		gbs.Clear();
		gbs = new List<GameObject>();
		foreach(Transform t in transform){
			gbs.Add(t.gameObject);
		}
		len = gbs.Count * width - width;
		
		leftPos = Camera.main.ScreenToWorldPoint(new Vector2(0f, 0f)).x + width / 2f;
		invisleft = Camera.main.ScreenToWorldPoint(new Vector2(0f, 0f)).x - width;
		invisright = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0f)).x + width;		
		rightPos = (len + leftPos) * -1f;

		x = leftPos;

		for(int i = 0; i < gbs.Count; i++){
			gbs[i].transform.position = new Vector2(x + i * width, gbs[i].transform.position.y);
		}

		// For friend lists under the "fb" or "guest" provider, three or fewer items are centred.
		if(mt.provider == "fb" || mt.provider == "guest"){
			if(sordByFriend && gbs.Count < 4)
				isCenter = true;
			if(sordByFriend && gbs.Count > 3)
				isCenter = false;
		}

		dirtSort = true;
	}

	int CompareID(GameObject p1, GameObject p2){
		// Each comparer subtracts the keys, which gives ascending order; every child must carry
		// the named component.
		return p1.GetComponent<pattern>().sortID - p2.GetComponent<pattern>().sortID;
	}
	int CompareCoins(GameObject p1, GameObject p2){
		return p1.GetComponent<pattern>().coinsID - p2.GetComponent<pattern>().coinsID;
	}
	int CompareFriends(GameObject p1, GameObject p2){
		return p1.GetComponent<friend_card>().compareID - p2.GetComponent<friend_card>().compareID;
	}
	void show(){
		foreach(GameObject g in gbs){
			g.SetActive(true);
		}
		isShow = true;
		isLerp = true;
		end = new Vector2(x, 0f);
		start = new Vector2(leftPos, 0f);
		tLerp = Time.time + 0.2f;
		if(sordByCoins)
			gbs.Sort(CompareCoins);
		if(sordByFriend)
			gbs.Sort(CompareFriends);
	}
	void hide(){
		foreach(GameObject g in gbs){
			g.SetActive(false);
		}
		isShow = false;
		if(sordByCoins)
			gbs.Sort(CompareCoins);
		if(sordByFriend)
			gbs.Sort(CompareFriends);
	}
	public void Clear(){
		foreach(Transform t in transform){
			Destroy(t.gameObject);
		}
		gbs.Clear();
	}
	public void Remove(){
		gbs.Clear();
		OnEnable();
	}
	public void FirstShow(){
		x = 100f;
		for(int i = 0; i < gbs.Count; i++){
			gbs[i].transform.position = new Vector2(x + i * width, gbs[i].transform.position.y);

			if(!isDisabShow){
				if(gbs[i].transform.position.x < invisleft ||
				   gbs[i].transform.position.x > invisright){
					if(gbs[i].activeSelf == true)
						gbs[i].SetActive(false);
				}
				
				if(gbs[i].transform.position.x > invisleft){
					if(gbs[i].transform.position.x < invisright && gbs[i].activeSelf == false)
						gbs[i].SetActive(true);
				}
			}
		}
		inert = mp.x - oldmpiner.x;
	}

	void Update () {
		if(dirtSort){
			if(sordByID)
				gbs.Sort(CompareID);
			if(sordByCoins)
				gbs.Sort(CompareCoins);
			if(sordByFriend)
				gbs.Sort(CompareFriends);
			dirtSort = false;
		}

		leftPos = Camera.main.ScreenToWorldPoint(new Vector2(0f, 0f)).x + width / 2f;

		rightPos = (len + leftPos) * -1f;

		mp = Camera.main.ScreenToWorldPoint(Input.mousePosition);


		if(isDebug){
			Debug.DrawLine(new Vector2(tapZone.x, tapZone.y),new Vector2(tapZone.xMax, tapZone.y));
			Debug.DrawLine(new Vector2(tapZone.x, tapZone.y),new Vector2(tapZone.x, tapZone.yMax));
			Debug.DrawLine(new Vector2(tapZone.xMax, tapZone.yMax),new Vector2(tapZone.xMax, tapZone.y));
			Debug.DrawLine(new Vector2(tapZone.xMax, tapZone.yMax),new Vector2(tapZone.x, tapZone.yMax));

			Debug.DrawLine(new Vector2(tapZone.xMax, tapZone.yMax),new Vector2(tapZone.x, tapZone.y));
			Debug.DrawLine(new Vector2(tapZone.x, tapZone.yMax),new Vector2(tapZone.xMax, tapZone.y));
		}

		// A press inside tapZone starts a drag. It records the pointer, opens a 0.15 s tap window,
		// stops any lerp and resets momentum.
		if(Input.GetMouseButtonDown(0) && mp.x > tapZone.x && mp.x < tapZone.xMax && mp.y > tapZone.y && mp.y < tapZone.yMax){
			select = true;
			oldmp = mp;
			timeTap = Time.time + 0.15f;
			isLerp = false;
			oldmpiner = mp;
			inert = 0f;
		}


		if (Input.GetMouseButton(0)) {
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector3.forward);
			if (hit.collider != null) {
				if(hit.collider.gameObject == left_but){
					select = true;
					oldmp = mp;
					timeTap = Time.time + 0.15f;
					isLerp = false;
					oldmpiner = mp;
					inert = 0f;
					// Holding an arrow moves the row 10 world units per second: right for
					// left_but, left for right_but. Because oldmp and oldmpiner follow the
					// pointer, drag movement and momentum stay zero.
					x += 10f * Time.deltaTime;
				}
				if(hit.collider.gameObject == right_but){
					select = true;
					oldmp = mp;
					timeTap = Time.time + 0.15f;
					isLerp = false;
					oldmpiner = mp;
					inert = 0f;
					x -= 10f * Time.deltaTime;
				}
			}
		}

		if(Input.GetMouseButtonUp(0)){
			select = false;
		}

		if(select && isShow){
			// Dragging adds the pointer's movement since the last frame to x, then places and
			// culls every item.
			x += mp.x - oldmp.x;

			for(int i = 0; i < gbs.Count; i++){
				gbs[i].transform.position = new Vector2(x + i * width, gbs[i].transform.position.y);

				if(!isDisabShow){
					if(gbs[i].transform.position.x < invisleft ||
					   gbs[i].transform.position.x > invisright){
						if(gbs[i].activeSelf == true)
							gbs[i].SetActive(false);
					}
					
					if(gbs[i].transform.position.x > invisleft){
						if(gbs[i].transform.position.x < invisright && gbs[i].activeSelf == false)
							gbs[i].SetActive(true);
					}
				}
			}

			// inert measures the movement since oldmpiner. That value is reset to the pointer
			// every fourth frame at the end of Update, so inert spans a few frames of drag.
			inert = mp.x - oldmpiner.x;
		}

		// A release within 0.15 s of the press counts as a tap. For the tapped item at index num,
		// start is -num * width, so the lerp ends with that item at world x 0: index 2 with width
		// 1.5 gives x -3.
		if(Input.GetMouseButtonUp(0) && Time.time < timeTap){
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector3.forward);

			if (hit.collider != null) {
				int num = 0;
				foreach(GameObject _g in gbs){
					if (hit.collider.gameObject == _g) {
						isLerp = true;
						start = new Vector2(-num * width, 0f);
						end = new Vector2(x, 0f);
						tLerp = Time.time + 0.2f;
					}
					num++;
				}
			}
		}


		if(!select && isShow){
			// After release x keeps moving by inert, which is divided by 1.035 each frame; 0.5
			// falls to about 0.25 in 20 frames.
			x += inert;

			inert /= 1.035f;

			for(int i = 0; i < gbs.Count; i++){
				gbs[i].transform.position = new Vector2(x + i * width, gbs[i].transform.position.y);

				if(!isDisabShow){
					if(gbs[i].transform.position.x < invisleft ||
					   gbs[i].transform.position.x > invisright){
						if(gbs[i].activeSelf == true)
							gbs[i].SetActive(false);
					}
					
					if(gbs[i].transform.position.x > invisleft){
						if(gbs[i].transform.position.x < invisright && gbs[i].activeSelf == false)
							gbs[i].SetActive(true);
					}
				}
			}

			if(!isLerp){
				for(int i = 0; i < gbs.Count; i++){
					gbs[i].transform.position = new Vector2(x + i * width, gbs[i].transform.position.y);
				}
			}
			
			// Passing either bound starts a 0.2 s lerp from the current x back to leftPos or
			// rightPos.
			if(x >= leftPos && !isLerp){
				isLerp = true;
				end = new Vector2(x, 0f);
				start = new Vector2(leftPos, 0f);
				tLerp = Time.time + 0.2f;
			}
			
			if(x <= rightPos && !isLerp){
				isLerp = true;
				end = new Vector2(x, 0f);
				start = new Vector2(rightPos, 0f);
				tLerp = Time.time + 0.2f;
			}
			
			if(isLerp){
				// t runs from 0.2 down to 0, so x moves from end to start. Vector2.Lerp clamps t,
				// so x then stays at start while isLerp remains true, which only a new press in
				// tapZone or on an arrow clears.
				float t = tLerp - Time.time;
				x = Vector2.Lerp(start, end, t / 0.2f).x;
				
				for(int i = 0; i < gbs.Count; i++){
					gbs[i].transform.position = new Vector2(x + i * width, gbs[i].transform.position.y);
				}
			}
		}
		if(isCenter){
			// With isCenter both lerp ends are -len / 2, so a running lerp centres the row on 0: 3
			// items of width 2 give x -2 and items at -2, 0 and 2.
			start = new Vector2(-len / 2f, 0f);
			end = start;
		}


		oldmp = mp;

		if(isIner > 3){
			oldmpiner = mp;
			isIner = 0;
		}
		isIner++;
	}
}
