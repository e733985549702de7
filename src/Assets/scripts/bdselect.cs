/*
 * Builds a horizontal carousel of skin entries for one skin category and lets the player scroll it
 * by dragging, tapping an entry or tapping the left and right arrow objects. Start creates one
 * prefab instance per sprite in the MSD array chosen by type, places them width apart and keeps
 * them in sp. Each frame, Update moves every entry by the shared offset x and scales it by its
 * distance from world x zero. When the finger is released, Update picks an index in selected and
 * eases x toward minus selected times width over 0.2 seconds. SetEnabled and SetDisabled show or
 * hide the whole row and reset the offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class bdselect : MonoBehaviour {

	public manager_skin.etype type;
	public GameObject spref;
	public GameObject bpref;
	public MSD msd;
	/// <summary>
	/// Entries in creation order, so list index i is also the skin index written to id_zap.num_skin
	/// and the slot at x + i * width.
	/// </summary>
	public List<GameObject> sp;
	/// <summary>
	/// Horizontal spacing between neighbouring entries and the scroll step per index.
	/// </summary>
	public float width;
	public int len;
	/// <summary>
	/// mp is the pointer in world space this frame; oldmp is the pointer on the previous frame, so
	/// their x difference is the drag distance per frame.
	/// </summary>
	public Vector3 mp;
	public Vector3 oldmp;
	/// <summary>
	/// Scroll offset of entry 0; it stays between -leng and 0.
	/// </summary>
	public float x;
	/// <summary>
	/// Full scroll range, (len - 1) * width; with width 2 and 5 entries it is 8, so x runs from -8
	/// (last entry centred) to 0 (first entry centred).
	/// </summary>
	public float leng;
	public float offsetY = 1.0025f;
	/// <summary>
	/// True while a press that began inside tapZone is still held; the row follows the pointer only
	/// while it is set.
	/// </summary>
	public bool select;
	/// <summary>
	/// Deadline 0.2 seconds after the press; a release before it counts as a tap on an entry
	/// instead of a drag.
	/// </summary>
	public float timeTap;
	public int selected;
	public GameObject left, right;
	/// <summary>
	/// Scale limits: an entry at world x zero gets maxS, and the scale drops by dist / 5 until it
	/// reaches minS.
	/// </summary>
	public float maxS = 1.3f;
	public float minS = 1f;
	public Sprite baseSp;
	/// <summary>
	/// End time of the 0.2 second ease from start to end; the ease is read in Update whenever
	/// select is false.
	/// </summary>
	public float timeLerp;
	/// <summary>
	/// Only the x of these vectors is used: start is the offset when a selection was made, end is
	/// -selected * width.
	/// </summary>
	Vector2 start, end;

	/// <summary>
	/// World-space rectangle in which a press must begin to start dragging.
	/// </summary>
	public Rect tapZone;
	public bool isDebug;

	// Use this for initialization

	void Start()
	{
		// Each category branch below fills the list with the same steps; only the sprite arrays,
		// the child set-up and the coin arrays differ.
		sp = new List<GameObject>();
	
		//смайлики
		if (type == manager_skin.etype.main) {
			len = msd.mainSp.Length;
			int i = 0;
			foreach (Sprite _spr in msd.mainSp) {
				GameObject _prefab = Instantiate (spref, Vector2.zero, default(Quaternion)) as GameObject;
				_prefab.name = "base-"+i;
				_prefab.transform.parent = this.transform;
				// The world position then replaces the local x with x + i * width and keeps the y
				// that offsetY produced.
				_prefab.transform.localPosition = new Vector2 (i * width, offsetY);
				_prefab.transform.position = new Vector3(x+i*width, _prefab.transform.position.y);
				//задник
				_prefab.GetComponent<SpriteRenderer> ().sprite = msd.mainSh [i];
				// The root renderer shows the backing sprite from mainSh; the child named "1" gets
				// the face sprite at the same index.
				foreach (Transform _child in _prefab.transform) {
					if(_child.name=="1"){
						_child.GetComponent<SpriteRenderer>().sprite = msd.mainSp[i];
					}
				}
				foreach (Transform _child1 in _prefab.transform) {
					if(_child1.name=="back"){
						// The child named "back" is drawn at sorting order 1 with the shared
						// baseSp sprite.
						_child1.GetComponent<SpriteRenderer>().sortingOrder = 1;
						_child1.GetComponent<SpriteRenderer>().sprite = baseSp;
					}
				}
				
				// id_zap carries the category, index and price of this entry so other code can
				// identify the skin it stands for.
				_prefab.GetComponent<id_zap> ().type = this.type;
				_prefab.GetComponent<id_zap>().num_skin = i;
				_prefab.GetComponent<id_zap>().coins = msd.CoinsMainSp[i];
				float s = minS;
				_prefab.transform.localScale = new Vector3(s,s,s);
				sp.Add (_prefab);
				i++;
			}
			// The main row stays visible, and entry 0 starts at full size because x starts at its
			// centred position.
			if(len>0){
				sp[0].transform.localScale = new Vector3(maxS,maxS,maxS);
			}
			leng = (len-1) * width;
		}
		//скины easy
		if (type == manager_skin.etype.easy) {
			len = msd.Easy.Length;
			int i = 0;
			foreach (Sprite _spr in msd.Easy) {
				GameObject _prefab = Instantiate (spref, Vector2.zero, default(Quaternion)) as GameObject;
				_prefab.name = "easy-"+i;
				_prefab.transform.parent = this.transform;
				_prefab.transform.localPosition = new Vector2 (i * width, offsetY);
				_prefab.transform.position = new Vector3(x+i*width, _prefab.transform.position.y);
				
				_prefab.GetComponent<SpriteRenderer> ().sprite = msd.Easy [i];
				
				_prefab.GetComponent<id_zap> ().type = this.type;
				_prefab.GetComponent<id_zap>().num_skin = i;
				_prefab.GetComponent<id_zap>().coins = msd.CoinsEasy[i];
				// Non-main categories start hidden until SetEnabled is called.
				_prefab.SetActive(false);
				sp.Add (_prefab);
				i++;
			}
			leng = (len-1) * width;
		}
		//скины flags
		if (type == manager_skin.etype.flags) {
			len = msd.Flags.Length;
			int i = 0;
			foreach (Sprite _spr in msd.Flags) {
				GameObject _prefab = Instantiate (spref, Vector2.zero, default(Quaternion)) as GameObject;
				_prefab.name = "flags-"+i;
				_prefab.transform.parent = this.transform;
				_prefab.transform.localPosition = new Vector2 (i * width, offsetY);
				_prefab.transform.position = new Vector3(x+i*width, _prefab.transform.position.y);
				
				_prefab.GetComponent<SpriteRenderer> ().sprite = msd.Flags [i];
				
				_prefab.GetComponent<id_zap> ().type = this.type;
				_prefab.GetComponent<id_zap>().num_skin = i;
				_prefab.GetComponent<id_zap>().coins = msd.CoinsFlags[i];
				_prefab.SetActive(false);
				sp.Add (_prefab);
				i++;
			}
			leng = (len-1) * width;
		}
		//скины premium
		if (type == manager_skin.etype.premium) {
			len = msd.PremiumS1.Length;
			int i = 0;
			foreach (Sprite _spr in msd.PremiumS1) {
				GameObject _prefab = Instantiate (spref, Vector2.zero, default(Quaternion)) as GameObject;
				_prefab.name = "premium-"+i;
				_prefab.transform.parent = this.transform;
				_prefab.transform.localPosition = new Vector2 (i * width, offsetY);
				_prefab.transform.position = new Vector3(x+i*width, _prefab.transform.position.y);
				//фон
				_prefab.GetComponent<SpriteRenderer> ().sprite = msd.PremiumS1 [i];
				foreach (Transform _child in _prefab.transform) {
					if(_child.name=="1"){
						_child.GetComponent<SpriteRenderer>().sprite = msd.PremiumS2[i];
					}
				}
				
				_prefab.GetComponent<id_zap> ().type = this.type;
				_prefab.GetComponent<id_zap>().num_skin = i;
				_prefab.GetComponent<id_zap>().coins = msd.CoinsPremium[i];
				_prefab.SetActive(false);
				sp.Add (_prefab);
				i++;
			}
			leng = (len-1) * width;
		}
		//скины pseudo
		if (type == manager_skin.etype.pseudo) {
			len = msd.PseudoS1.Length;
			int i = 0;
			foreach (Sprite _spr in msd.PseudoS1) {
				GameObject _prefab = Instantiate (spref, Vector2.zero, default(Quaternion)) as GameObject;
				_prefab.name = "pseudo-"+i;
				_prefab.transform.parent = this.transform;
				_prefab.transform.localPosition = new Vector2 (i * width, offsetY);
				_prefab.transform.position = new Vector3(x+i*width, _prefab.transform.position.y);
				//фон
				_prefab.GetComponent<SpriteRenderer> ().sprite = msd.PseudoS1 [i];
				foreach (Transform _child in _prefab.transform) {
					if(_child.name=="1"){
						_child.GetComponent<SpriteRenderer>().sprite = msd.PseudoS2[i];
						// Pseudo entries switch on pseudo3D on their foreground child, and 3D
						// entries switch on posrot further below.
						_child.GetComponent<pseudo3D>().enabled = true;
					}
				}
				
				_prefab.GetComponent<id_zap> ().type = this.type;
				_prefab.GetComponent<id_zap>().num_skin = i;
				_prefab.GetComponent<id_zap>().coins = msd.CoinsPseudo[i];
				_prefab.SetActive(false);
				sp.Add (_prefab);
				i++;
			}
			leng = (len-1) * width;
		}
		//3D
		if (type == manager_skin.etype.d3D) {
			len = msd.S3dS1.Length;
			int i = 0;
			foreach (Sprite _spr in msd.S3dS1) {
				GameObject _prefab = Instantiate (spref, Vector2.zero, default(Quaternion)) as GameObject;
				_prefab.name = "d3d-"+i;
				_prefab.transform.parent = this.transform;
				_prefab.transform.localPosition = new Vector2 (i * width, offsetY);
				_prefab.transform.position = new Vector3(x+i*width, _prefab.transform.position.y);
				//фон
				_prefab.GetComponent<SpriteRenderer> ().sprite = msd.S3dS1 [i];
				foreach (Transform _child in _prefab.transform) {
					if(_child.name=="1"){
						_child.GetComponent<SpriteRenderer>().sprite = msd.S3dS2[i];
						_child.GetComponent<posrot>().enabled = true;
					}
				}
				
				_prefab.GetComponent<id_zap> ().type = this.type;
				_prefab.GetComponent<id_zap>().num_skin = i;
				_prefab.GetComponent<id_zap>().coins = msd.CoinsS3dS1[i];
				_prefab.SetActive(false);
				sp.Add (_prefab);
				i++;
			}
			leng = (len-1) * width;
		}
	}

	public void SetEnabled()
	{
		// Resets the offset and index, clears each entry's seleted flag and shows every entry.
		x = 0;
		selected = 0;
		foreach (GameObject _go in sp) {
			_go.GetComponent<id_zap>().seleted = false;
			_go.gameObject.SetActive(true);
		}
	}
	
	public void SetDisabled()
	{
		// Resets the offset and index and hides every entry.
		x = 0;
		selected = 0;
		foreach (GameObject _go in sp) {
			_go.gameObject.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update()
	{
		//рисуем зону клика
		if (isDebug) {
			// In debug mode the scene view shows tapZone as four edges plus both diagonals.
			Debug.DrawLine (new Vector2 (this.tapZone.x, this.tapZone.y), new Vector2 (this.tapZone.xMax, this.tapZone.y));
			Debug.DrawLine (new Vector2 (this.tapZone.x, this.tapZone.y), new Vector2 (this.tapZone.x, this.tapZone.yMax));
			Debug.DrawLine (new Vector2 (this.tapZone.xMax, this.tapZone.yMax), new Vector2 (this.tapZone.xMax, this.tapZone.y));
			Debug.DrawLine (new Vector2 (this.tapZone.xMax, this.tapZone.yMax), new Vector2 (this.tapZone.x, this.tapZone.yMax));
			Debug.DrawLine (new Vector2 (this.tapZone.xMax, this.tapZone.yMax), new Vector2 (this.tapZone.x, this.tapZone.y));
			Debug.DrawLine (new Vector2 (this.tapZone.x, this.tapZone.yMax), new Vector2 (this.tapZone.xMax, this.tapZone.y));
		}
	
		// Nothing runs until Start has created at least one entry.
		if (this.sp.Count > 0) {
			mp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			//нажали
			if(Input.GetMouseButtonDown(0) && mp.x > tapZone.x && mp.x < tapZone.xMax && mp.y > tapZone.y && mp.y < tapZone.yMax)
			{
				// A press only counts when mp lies strictly inside tapZone; oldmp is reset so the
				// first drag step is zero.
				oldmp = mp;
				select = true;
				timeTap = Time.time + 0.2f;
			}
			//двигаем
			if(select)
			{
				// Moves the row by the pointer's x movement since last frame, then clamps; with
				// leng 8, an x of -9.5 becomes -8 and an x of 0.4 becomes 0.
				x = x + (mp.x - oldmp.x);
				if(x < -leng){
					x = -leng;
				}
				if(x > 0){
					x = 0;
				}
				int i = 0;
				foreach(GameObject _go in sp)
				{
					_go.transform.position = new Vector3(x+i*width, _go.transform.position.y);
					// Distance is measured on x only, so with maxS 1.3 and minS 1 an entry 1 unit
					// from centre gets scale 1.1, and anything 1.5 or more away gets 1.
					float dist = Vector2.Distance(_go.transform.position,new Vector2(0,_go.transform.position.y));
					float scale = maxS - dist/5;
					if(scale<minS){
						scale = minS;
					}
					_go.transform.localScale = new Vector3(scale,scale,scale);
					//выделяемый
					float min_dist = maxS;
					// On release, any entry closer than maxS to world x zero becomes the target;
					// when several qualify, the later one in the list wins, and when none do,
					// selected and the ease are left unchanged.
					int new_sel = 0;
					if(Input.GetMouseButtonUp(0))
					{
						foreach(GameObject _selg in sp)
						{
							if(Vector2.Distance(_selg.transform.position,new Vector2(0,_selg.transform.position.y)) < min_dist){
								selected = new_sel;
								end = new Vector2(-new_sel*width,0);
								start = new Vector2(x,0);
								timeLerp = Time.time + 0.2f;
								
							}
							new_sel++;
						}
					}
					i++;
				}
				i = 0;
				// A second pass reapplies positions and scales on the release frame after the
				// target has been chosen.
				if(Input.GetMouseButtonUp(0))
				{
					foreach(GameObject _go in sp)
					{
						_go.transform.position = new Vector3(x+i*width, _go.transform.position.y);
						float dist = Vector2.Distance(_go.transform.position,new Vector2(0,_go.transform.position.y));
						float scale = maxS - dist/5;
						if(scale<minS){
							scale = minS;
						}
						_go.transform.localScale = new Vector3(scale,scale,scale);
						i++;
					}
				}
			}
			if(Input.GetMouseButtonUp(0))
			{
				// Releasing ends dragging, so from this frame on the ease below controls x.
				select = false;
				//тапнули
				if(Time.time < timeTap)
				{
					// A quick release raycasts at the pointer; if it hits one of the entries, that
					// entry's index becomes the target.
					RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
					if(hit.collider != null)
					{
						int new_sel = 0;
						foreach(GameObject _go in sp)
						{
							if(hit.collider.gameObject == _go)
							{
								end = new Vector2(-new_sel*width,0);
								start = new Vector2(x,0);
								timeLerp = Time.time + 0.2f;
								selected = new_sel;
							}
							//границы
							if(x < -leng){
								// The same bounds check as during a drag, repeated before each
								// relayout.
								x = -leng;
							}
							if(x > 0){
								x = 0;
							}
							int i = 0;
							foreach(GameObject _go1 in sp)
							{
								_go1.transform.position = new Vector3(x+i*width, _go1.transform.position.y);
								float dist = Vector2.Distance(_go1.transform.position,new Vector2(0,_go1.transform.position.y));
								float scale = maxS - dist/5;
								if(scale<minS){
									scale = minS;
								}
								_go1.transform.localScale = new Vector3(scale,scale,scale);
								i++;
							}
							new_sel++;
						}
					}
				}
			}
			//смотрим стрелки
			if(Input.GetMouseButtonUp(0))
			{
				// Any release over a collider re-targets the ease; the left and right objects step
				// selected by one.
				RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);
				if(hit.collider != null)
				{
					if(hit.collider.gameObject == this.left)
					{
						selected--;
					}
					if(hit.collider.gameObject == this.right)
					{
						selected++;
					}
					//границы
					if(selected < 0){
						// selected is clamped to 0 through len - 1, so the arrows stop at both
						// ends of the row.
						selected = 0;
					}
					if(selected > len-1) { 
						selected = len-1;
					}
					end = new Vector2(-selected*width,0);
					start = new Vector2(x,0);
					timeLerp = Time.time + 0.2f;
					int i = 0;
					foreach (GameObject _go in sp) {
						_go.transform.position = new Vector3 (x + i * width, _go.transform.position.y);
						float dist = Vector2.Distance (_go.transform.position, new Vector2 (0, _go.transform.position.y));
						float scale = maxS - dist / 5;
						if (scale < minS) {
							scale = minS;
						}
						_go.transform.localScale = new Vector3 (scale, scale, scale);
						i++;
					}
				}
			}
			// While not dragging, x is eased and every entry is relaid out each frame.
			if(!select)
			{
				float startime = timeLerp - Time.time;
				// startime runs from 0.2 to 0, so the ratio goes from 1 to 0 and x moves from
				// start to end; at 0.1 seconds left x is halfway. After the deadline the ratio is
				// negative, Vector2.Lerp clamps it to 0, and x stays at end.
				x = Vector2.Lerp(end,start,startime/0.2f).x;
				int i = 0;
				foreach(GameObject _go in sp)
				{
					_go.transform.position = new Vector3(x+i*width, _go.transform.position.y);
					float dist = Vector2.Distance(_go.transform.position,new Vector2(0,_go.transform.position.y));
					float scale = maxS - dist/5;
					if(scale<minS){
						scale = minS;
					}
					_go.transform.localScale = new Vector3(scale,scale,scale);
					i++;
				}
			}
			// Storing the pointer makes the next frame's drag delta relative to this one.
			oldmp = mp;
		}
	}
}
