/*
 * Shows a pointing-hand hint to player1 after a stretch without input, covering three shots in a
 * fixed order: a single shot from the own piece nearest the ball, a board shot from an own piece
 * near the top or bottom edge, then a double shot between the two own pieces farthest apart.
 * tapTime is the deadline for the next hint and is pushed forward on every turn change and every
 * press. Each isX flag marks a hint as shown and each isShowX marks it acknowledged by a later
 * press; only the first unacknowledged stage is tried per frame, so the stages advance one at a
 * time.
 */
using UnityEngine;

public class help_manager : MonoBehaviour {

	public GameObject hand;
	public GameObject hand2;
	public float tapTime;
	public bool isOneShoot;
	public bool isBoardShoot;
	public bool isMegaShoot;
	public bool isDoubleShoot;

	public bool isShowOneShoot;
	public bool isShowBoardShoot;
	public bool isShowMegaShoot;
	public bool isShowDoubleShoot;

	public Animator anim;
	public Animator anim2;
	public GameObject g1;
	public GameObject g2;
	public LineRenderer line;
	public GameObject scissors;

	private mt.eplayer cplayer;
	/// <summary>
	/// Idle delay in seconds before a hint appears: 10 at level 0 and 15 above it, set once in
	/// Start.
	/// </summary>
	public float addtime;
	// Use this for initialization
	void Start () {
		if(mt.user1.level==0){
			addtime=10f;
		}

		if(mt.user1.level>0){
			addtime=15f;
		}



		tapTime = Time.time+addtime;
		hand.SetActive(false);

	}

	void hand2s(){
		hand2.SetActive(true);
		hand2.transform.position = g2.transform.position;
		anim2.SetTrigger("double");

	}
	// Update is called once per frame
	void Update () {
		// A turn change restarts the idle countdown, so no hint appears right after the turn
		// passes to player1.
		if(cplayer!=mt.player){
			tapTime = Time.time+addtime;
			cplayer = mt.player;
		}

		// A press during player1's turn hides all hints and marks every hint already shown as
		// acknowledged, which unlocks the next stage.
		if( Input.GetMouseButton(0) && mt.mscript.startgame && !mt.mscript.endgame && mt.player == mt.eplayer.player1){
			tapTime = Time.time+addtime;
			hand.SetActive(false);
			hand2.SetActive(false);
			g1 = null;
			g1 = null;
			line.gameObject.SetActive(false);

			if(isDoubleShoot){
				isShowDoubleShoot = true;
			}

			if(isOneShoot){
				isShowOneShoot = true;
			}

			if(isBoardShoot){
				isShowBoardShoot = true;
			}
		}

		// During the opponent's turn, a hint that was shown but never acknowledged is cleared, so
		// it runs again on player1's next idle stretch.
		if(!Input.GetMouseButton(0) && mt.mscript.startgame && !mt.mscript.endgame && mt.player != mt.eplayer.player1){
			if(hand.activeSelf){
			hand.SetActive(false);
			}

			if(hand2.activeSelf){
				hand2.SetActive(false);
			}

			g1 = null;
			g1 = null;
			line.gameObject.SetActive(false);
			if(isOneShoot && !isShowOneShoot){
				isOneShoot = false;
			}
			if(isDoubleShoot && !isShowDoubleShoot){
				isDoubleShoot = false;
			}
			if(isBoardShoot && !isShowBoardShoot){
				isBoardShoot = false;
			}
		}


		if(!Input.GetMouseButton(0) && mt.mscript.startgame && !mt.mscript.endgame && mt.player == mt.eplayer.player1 && Time.time>tapTime){

		
				if(!isShowOneShoot){


					if(!isOneShoot){
						hand.SetActive(true);
						anim.SetTrigger("oneshoot");
						Vector2 pos = GetPosOneShoot();
						hand.transform.position = pos;
						hand.transform.rotation = GetToBallRotation(pos);
						isOneShoot = true;
					}
				}else if(!isShowBoardShoot){
					if(!isBoardShoot){
						Vector2 pos = GetPosBoardShoot();
						// The board hint needs an edge piece and the ball within 1.7 of the centre
						// line; otherwise it checks again 5 seconds later.
						if(pos!=Vector2.zero){
							if(mt.mscript.ball.transform.localPosition.y<1.7f && mt.mscript.ball.transform.localPosition.y>-1.7f){
							hand.SetActive(true);
							anim.SetTrigger("boardshoot");
							hand.transform.position = pos;
							hand.transform.rotation = GetToBallRotation(pos);
							isBoardShoot = true;
							}else{
								tapTime = Time.time+5f;
							}
						}else{
							tapTime = Time.time+5f;
						}
					}
					
				}else if(!isShowDoubleShoot){

					GetSlice();

					if(g1!=null && g2!=null){
						if(!isDoubleShoot){
						hand.SetActive(true);
						hand.transform.position = g1.transform.position;
						anim.SetTrigger("double");

						Invoke("hand2s",1f);
						isDoubleShoot = true;
						}else{
							tapTime = Time.time+5f;
						}
					}
					
				}
			}
		
	}

	/// <summary>
	/// Points the hand from pos toward the ball by adding 180 degrees to the angle mt.Angle2
	/// returns.
	/// </summary>
	public Quaternion GetToBallRotation(Vector2 pos){
		return Quaternion.Euler(0,0,mt.Angle2(pos,mt.mscript.ball.transform.position,1)+180);

	}

	/// <summary>
	/// Keeps the last own piece whose y is beyond ±3.5 and stores it in g1, so with pieces at y -4
	/// and y 2 only the first is chosen. Vector2.zero means none qualified.
	/// </summary>
	public Vector2 GetPosBoardShoot(){
		Vector2 newpos = Vector2.zero;
		foreach( id_stream gos in mt.mscript.gos){
			if(gos.GetComponent<fishka>()!=null && gos.GetComponent<fishka>().player == mt.eplayer.player1){
				if(gos.transform.position.y<-3.5f || gos.transform.position.y>3.5f){
					newpos = gos.transform.position;
					gos.GetComponent<fishka>().circle.SetActive(false);
					g1 = gos.gameObject;
				}
			}
		}

		return newpos;
	}

	/// <summary>
	/// Ties keep the earlier piece because the comparison is strict, and with no own pieces the
	/// result is Vector2.zero.
	/// </summary>
	public Vector2 GetPosOneShoot(){
		Vector2 newpos = Vector2.zero;
		float dist = float.MaxValue;
		foreach( id_stream gos in mt.mscript.gos){
			if(gos.GetComponent<fishka>()!=null && gos.GetComponent<fishka>().player == mt.eplayer.player1){
				float newdist = Vector2.Distance(mt.mscript.ball.transform.position, gos.transform.position);
				if(newdist<dist){
					dist = newdist;
					newpos = gos.transform.position;
					g1 = gos.gameObject;
				}
			}
		}

		return newpos;
	}

	/// <summary>
	/// Checks every ordered pair of own pieces and keeps the farthest pair more than 3 units apart;
	/// with pairs 2 and 5 units apart only the 5-unit pair counts. When no pair qualifies, g1, g2,
	/// the line and the scissors keep their earlier state.
	/// </summary>
	public void GetSlice(){
		float dist = 0;
		foreach( id_stream gos1 in mt.mscript.gos){
			foreach( id_stream gos2 in mt.mscript.gos){
				if(gos1!=gos2 && gos1.GetComponent<fishka>()!=null && gos2.GetComponent<fishka>()!=null && gos1.GetComponent<fishka>().player == mt.eplayer.player1 && gos2.GetComponent<fishka>().player == mt.eplayer.player1){
					if(Vector2.Distance(gos1.transform.position,gos2.transform.position) > dist && Vector2.Distance(gos1.transform.position,gos2.transform.position) > 3f){
					line.gameObject.SetActive(true);
					
						dist = Vector2.Distance(gos1.transform.position,gos2.transform.position);
						g1 = gos1.gameObject;
						g2 = gos2.gameObject;

						line.SetPosition(0, g1.transform.position);
						line.SetPosition(1, g2.transform.position);

						scissors.transform.position = Vector2.Lerp(g1.transform.position,g2.transform.position,0.5f);
						float na = (mt.Angle2(g1.transform.position,g2.transform.position,2) + 90f);
						scissors.transform.rotation = Quaternion.Euler(0,0, na);

						
						
					}
				}
			}
		}



	}
	


}
