/*
 * A draggable game piece that is aimed and shot with the mouse or touch. Update calls Control only
 * for the side whose turn it is, and only when no kick and no mt.findVel phase is running. Control
 * selects the piece on a press over tap, aims an arrow and two preview lines while held, and on
 * release pushes the Rigidbody2D and records the kick through streaming. While the piece is
 * selected, ReciveArrow streams the arrow every third of a second. Collisions play clips whose
 * volume follows speed, and goal-tagged triggers ask mt.mscript to reposition the piece, with
 * SetAnimIN, SetNewPos and SetAnimOut handling the move.
 */
using UnityEngine;
using System.Collections.Generic;

public class fishka : MonoBehaviour {

	
	public mt.eplayer player;

	public string id;

	public bool selected;

	public GameObject arrow;

	public GameObject circle;

	public Vector2 newPos;

	public bool inIsAnim;

	/// <summary>
	/// megaShoot is set once the drag reaches the 2-unit cap, and timeMegaShoot is pushed 3 seconds
	/// ahead every frame the drag stays below it.
	/// </summary>
	bool megaShoot;

	float timeMegaShoot;

	bool animMegaShoot;

	public bool doubleTap;

	/// <summary>
	/// A second press before timeTap (0.3 s after the last press) turns on doubleTap, which stays
	/// on until doubleTime (2 s later) unless the piece is still selected.
	/// </summary>
	float timeTap;

	float doubleTime;

	public Animator AnimDouble;
	
	public AudioClip[] aborder;
	public AudioClip[] afishka;
	public AudioClip[] ashatga;

	public Gradient gcs;

	public GameObject tap;

	public GameObject fxcircle;

	public GameObject fxwhite;

	public LineRenderer line;

	public LineRenderer line2;

	public LayerMask layer;


	// Use this for initialization
	void Start () {
		
		arrow.SetActive (false);
		circle.SetActive (false);
		// id tags every kick and arrow action sent to streaming.
		id = GetComponent<id_stream> ().id;
				
	}

	// Update is called once per frame
	void Update () {

		if (mt.findVel) {
		
			arrow.SetActive (false);

		}

		// Player2 pieces take local input only in two-player mode; every other case hides the
		// aiming circles.
		if (mt.player == player && mt.player == mt.eplayer.player1 && !mt.findVel && !mt.kick || 
		    mt.player == player && mt.player == mt.eplayer.player2 && !mt.findVel && !mt.kick && mt.mode == gameModes.emodes.twoplayers) {

				Control ();


		} else {

			if (circle.activeSelf) {
			
				circle.SetActive (false);
			
			}

			if (fxcircle.activeSelf) {
			
				fxcircle.SetActive(false);
			
			}

		}

		if (player == mt.player) {
		
			if (!fxwhite.activeSelf) {
			
				fxwhite.SetActive(true);
			
			}
		
		} else {
		
			if (fxwhite.activeSelf) {
			
				fxwhite.SetActive(false);
			
			}
		
		}

		// Stops the repeating arrow stream once Control clears selected on release.
		if (!selected)
			CancelInvoke ("ReciveArrow");
						
	}

	public void Control () {
		
		Vector3 p = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		circle.SetActive (true);
				
		// A press counts only when a ray through the pointer hits the tap object.
		if (Input.GetMouseButtonDown (0) && !selected) {
			
			RaycastHit2D[] hit = Physics2D.RaycastAll (p, Vector3.forward);

			foreach (RaycastHit2D h in hit) {


				if (h.collider != null && h.collider.gameObject == tap) {
	
					if (timeTap > Time.time && doubleTap == false) {

						doubleTap = true;

						doubleTime = Time.time + 2;

						AnimDouble.SetTrigger("on");

					}

					selected = true;
					arrow.SetActive (true);
					GetComponent<Animator> ().enabled = false;
					CancelInvoke ("ReciveArrow");
					// Cancelling first keeps repeated presses from stacking several repeats.
					InvokeRepeating ("ReciveArrow", 0.33333333f, 0.33333333f);

					timeTap = Time.time + 0.3f;


				}


			}

		}

		// The double-tap flag expires only while unselected, so a held double tap lasts until
		// release.
		if (selected == false && doubleTime < Time.time) {
		
			doubleTap = false;
		
		}

		if (doubleTap) {
		
			circle.SetActive(false);
		
		}

		if (Input.GetMouseButtonUp (0) && selected) {
		
			selected = false;

			float _ang = mt.Angle2 (transform.position, p, 0);

			// A double tap reverses the shot by 180 degrees; the arrow below gets the same flip.
			if (doubleTap)
				_ang += 180;

			Vector2 v = mt.Angle2Vector (_ang, 0);

			float dist = Vector2.Distance (transform.position, p);

			// Example: a 3-unit drag is capped to 2 and gives 2 × mt.force; 1.2 gives 720; 0.7
			// gives 210. The later distance bands override the mega value of 2.5 × mt.force.
			if (dist > 2f) {

				dist = 2f;

			}

			float power_shoot = 10000f;

			if (dist > 1.6f) {
							
				power_shoot = dist * mt.force;

			}

			if (animMegaShoot) {

				power_shoot = 2.5f * mt.force;

				GetComponent<Animator> ().SetBool("mega", false);
			
			}

			if (dist <= 1.6f && dist >= 0.8f) {
			
				power_shoot = dist * 600f;
			
			}

			if (dist <= 0.8f) {
			
				power_shoot = dist * 300f;
			
			}
			
			// Drags of 0.6 or less fire nothing, but the mega state is still reset.
			if (dist > 0.6f) {

				Vector2 vv = v * power_shoot;

				GetComponent<Rigidbody2D> ().AddForce (vv);

				streaming.AddActionKick (id, vv, transform.localPosition);

				// Setting mt.kick stops Update from calling Control until mt.kick is cleared.
				mt.kick = true;
				
				arrow.SetActive (false);

				doubleTap = false;

				mt.mscript.Kick();

			}

			megaShoot = false;
			animMegaShoot = false;
			GetComponent<Animator> ().SetBool("mega", false);
			
		}
				
		if (selected == true) {
			
			circle.SetActive (false);

			float _ang = mt.Angle2 (transform.position, p, 1) + 270;

			if (doubleTap)
				_ang += 180;

			arrow.transform.rotation = Quaternion.Euler (0f, 0f, _ang);

			float dist2 = Vector2.Distance (transform.position, p);

			if (dist2 > 2) {
				dist2 = 2;
			}

			if (dist2 < 0.6f) {
				arrow.SetActive(false);
			}

			if (dist2 > 0.6f) {
				arrow.SetActive(true);
			}

			// The arrow length, its gradient colour and the fxcircle scale all follow dist2 / 2, a
			// value from 0 to 1.
			arrow.transform.localScale = new Vector3 (1, dist2 / 2, 1);

			if (dist2 >= 2f && !megaShoot) {
			
				megaShoot = true;
			
			}

			if (dist2 < 2) {
			
				megaShoot = false;

				timeMegaShoot = Time.time + 3;

				if (animMegaShoot) {
				
					animMegaShoot = false;

					GetComponent<Animator>().SetBool("mega", false);
					GetComponent<Animator>().enabled = false;
				
				}

			}

			// Holding at the cap for 3 seconds enables the animator with "mega"; pulling back
			// below 2 cancels it and restarts the timer.
			if (megaShoot && Time.time > timeMegaShoot && !animMegaShoot) {
			
				animMegaShoot = true;
				GetComponent<Animator>().enabled = true;
				GetComponent<Animator>().SetBool("mega", true);
			
			}

			arrow.GetComponent<SpriteRenderer> ().color = gcs.Evaluate (dist2 / 2);

			line.SetPosition(0, transform.position);
			line.renderer.material.color = gcs.Evaluate (dist2 / 2);
			line2.renderer.material.color = gcs.Evaluate (dist2 / 2);

			// A 0.54-radius circle cast along the aim previews the path. The first hit on another
			// Player or ball draws line2 from the contact toward a point 1.5 units before that
			// object's centre.
			RaycastHit2D[] hit = Physics2D.CircleCastAll(transform.position, 0.54f, mt.Angle2Vector(_ang + 90, 1), 100f, layer);

			foreach(RaycastHit2D h in hit) {


				if (h.collider != null) {
				
					if (h.collider.gameObject != gameObject) {

						if (h.collider.tag == "Player" || h.collider.tag == "ball") {

							line.SetPosition(1, h.point);

							float ang = mt.Angle2(h.point, h.collider.gameObject.transform.position, 0);

							Vector2 dir = mt.Angle2Vector(ang, 0);

							Vector3 dir2 = new Vector3(dir.x, dir.y);

							Vector3 lineEnd = h.collider.gameObject.transform.position - (dir2 * 1.5f);

							line2.SetPosition(0, h.point);
							line2.SetPosition(1, lineEnd);

							break;

						}

					}

					if (h.collider.gameObject != gameObject) {

						if (h.collider.tag == "border") {

							line.SetPosition(1, h.point);

							Vector3 a1 = h.normal;

							float xx = Mathf.Sin(_ang * Mathf.PI / 180) * (0.54f);
							float yy = Mathf.Cos(_ang * Mathf.PI / 180) * (0.54f);

							Vector3 offset = new Vector3(xx, yy);
							// crosa steps 0.54 back from the hit point to estimate the piece's
							// centre at contact. The piece-to-contact vector, reflected across the
							// border tangent perp, gives a 1.5-unit bounce preview.
							Vector3 crosa = new Vector3(h.point.x, h.point.y) - offset;
	


							Vector3 perp = new Vector3(-a1.y, a1.x).normalized;
							Vector3 reflection = Vector3.Reflect(transform.position - crosa, perp).normalized;
							
							reflection *= 1.5f;

							line2.SetPosition(0, h.point);
							line2.SetPosition(1, reflection + crosa);

							break;

						}

					}

				}

			}

		}

		// fxcircle is shown exactly when circle is hidden.
		fxcircle.SetActive (!circle.activeSelf);

		fxcircle.transform.localScale = new Vector3 (arrow.transform.localScale.y, arrow.transform.localScale.y, arrow.transform.localScale.y);

	}
	
	void ReciveArrow() {

		Vector3 angles = arrow.transform.rotation.eulerAngles;
	
		// The z rotation travels in the first component of a Vector2 whose second component is
		// always 0.
		streaming.AddActionArrow (id, arrow.transform.localScale, new Vector2(angles.z, 0f));
		
	}
	
	void OnCollisionEnter2D (Collision2D obj) {

		if (obj.collider.tag == "border" && aborder.Length > 0) {
			
			// Volume is |vx| + |vy| capped at 1 and halved; for example, velocity (0.3, -0.4)
			// plays at 0.35. All clips play at the world origin.
			float x1 = GetComponent<Rigidbody2D>().velocity.x;
			float y1 = GetComponent<Rigidbody2D>().velocity.y;
			
			if (x1 < 0) { x1 = x1 * -1; }
			if (y1 < 0) { y1 = y1 * -1; }
			
			float vol = x1 + y1;
			
			if (vol > 1) { vol = 1; }
			
			vol = (vol * 0.5f) / (1);

			AudioSource.PlayClipAtPoint(aborder[Random.Range(0, aborder.Length)], Vector3.zero, vol);

		}

		if (obj.collider.tag == "Player" && afishka.Length > 0) {
			
			float x1 = GetComponent<Rigidbody2D>().velocity.x;
			float y1 = GetComponent<Rigidbody2D>().velocity.y;
			
			if (x1 < 0) { x1 = x1 * -1; }
			if (y1 < 0) { y1 = y1 * -1; }
			
			float vol = x1 + y1;
			
			// Piece hits cap the speed sum at 5 and then divide by 10, so (3, -4) plays at 0.25.
			if (vol > 5) { vol = 5; }
			
			vol = (vol * 0.5f) / (5);
			
			AudioSource.PlayClipAtPoint(afishka[Random.Range(0, afishka.Length)], Vector3.zero, vol);
			
		}
		

	}
	
	void OnTriggerEnter2D (Collider2D obj) {
		
		if (obj.tag == "shtanga" && ashatga.Length > 0) {
						
			AudioSource.PlayClipAtPoint(ashatga[Random.Range(0, ashatga.Length)], Vector3.zero, 0.3f);
			
		}

	}
	
	void OnTriggerStay2D (Collider2D obj) {
	
		// inIsAnim is raised in goal triggers only when mt.player is player1.
		if (obj.tag == "vorota1" || obj.tag == "vorota2") { if (mt.player == mt.eplayer.player1) {inIsAnim = true; }}
		
		// Repositioning waits until there is no goal, no findVel phase and an empty Grid. vorota1
		// and vorota2 pass opposite flags.
		if (mt.mscript.goal == false && mt.findVel == false && mt.mscript.Grid.Count == 0 && mt.player == mt.eplayer.player1) {
			if (obj.tag == "vorota1") { mt.mscript.SetToPosFree(gameObject, true, false); }
			if (obj.tag == "vorota2") { mt.mscript.SetToPosFree(gameObject, false, true); }
		}

		
	}

	void OnTriggerExit2D (Collider2D obj) {
		
		// Leaving a trigger clears inIsAnim only when no target position is pending.
		if (newPos == Vector2.zero) { inIsAnim = false; }
		
	}
	
	public void SetAnimIN () {	
		

		// The collider stays off during the move so the piece does not collide or trigger on the
		// way.
		gameObject.GetComponent<Collider2D>().enabled = false;
		
	}
	
	public void SetNewPos() {
				
		gameObject.transform.position = new Vector3(newPos.x, newPos.y);
		
	}
	
	public void SetAnimOut () {
		
		gameObject.GetComponent<Collider2D>().enabled = true;
		
		// Frees the Grid slot, then after 0.33 s aout clears inIsAnim and newPos.
		mt.mscript.Grid.Remove(newPos);
		
		Invoke("aout", 0.33f);
		
	}
	
	public void aout () {

		inIsAnim = false;
		newPos = Vector2.zero;
		
	}
	
	
}
