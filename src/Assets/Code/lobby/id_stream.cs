/*
 * Queues timed game actions for one piece and plays each once Time.time reaches its time.
 * AddAction, AddGoal and AddEndTurn append to act. Calculate runs every 0.01 s from Start, applies
 * the due entries and then deletes them. These entries are forces, velocity sets, goal calls,
 * arrow updates, teleports and turn ends. Arrow actions also record rotation targets that
 * FixedUpdate interpolates for player2, while collisions on player1's side push velocity and
 * position to streaming.
 */
using UnityEngine;
using System.Collections.Generic;


public class id_stream : MonoBehaviour {

	public Vector3 pos;
	public string id;
	public Vector3 velocity;
	public bool is_enb;
	public TextMesh deb;
	public fishka fis;
	public Vector2 endPos;
	public bool animPos;
	public float timePos;
	public enum eaction{kick=0,velocity=1,goal=2,endTurn=3,arrow=4,teleport=5}
	public float tnull = 0;



	/// <summary>
	/// One queued action; fields its eaction does not use keep their defaults, e.g. kick reads only
	/// vector and time.
	/// </summary>
	public struct action {
		public eaction act;
		public Vector3 vector;
		public Vector3 pos;
		public float rot;
		public float time;
		public float ntime;
		public bool del;
		public mt.eplayer player;
		public int score;
	}

	public List<action> act;
	/// <summary>
	/// Collects due actions during Calculate's foreach so they can be removed after it, since
	/// changing act inside the loop would throw.
	/// </summary>
	public List<action> remover;
	public action eact;


	// Use this for initialization
	void Start () {
		pos = transform.localPosition;
		act = new List<action>();
		remover = new List<action>();
		eact = new action();



		is_enb = false;
		foreach(Transform child in transform){
			if(child.gameObject.name == "text_debug"){
				deb = child.gameObject.GetComponent<TextMesh>();
				deb.text = string.Empty;
			}
		}
		InvokeRepeating("Calculate",.01f,.01f);
		fis = this.GetComponent<fishka>();

	}
	public void AddAction(eaction acti,Vector3 pos,Vector3 vel, float time){
		action a = new action();
		a.act = acti;
		a.pos = pos;
		a.vector = vel;
		a.time = time;
		lock(act){
			act.Add (a);
		}
	}
	public void AddGoal(mt.eplayer player, int score, float time){
		action a = new action();
		a.act = eaction.goal;
		a.player = player;
		a.score = score;
		a.time = time;
		lock(act){
			act.Add (a);
		}
	}
	public void AddEndTurn(float time){
		action a = new action();
		a.act = eaction.endTurn;
		a.time = time;
		lock(act){
			act.Add (a);
		}
	}
	public void ClearAction(){
		eact.vector = Vector3.zero;
		eact.time = 0f;
		eact.ntime = 0;
	}

	float s_lastSynchronizationTime, s_syncTime, s_syncDelay;
	Quaternion syncStartRotation = Quaternion.identity;
	Quaternion syncEndRotation = Quaternion.identity;
	public Vector3 syncVelocity = Vector3.zero;

	public void Calculate(){

		foreach(action a in act ){
			if(a.act == eaction.kick && Time.time >= a.time){
				this.rigidbody2D.AddForce(a.vector);
				mt.mscript.Kick();

				remover.Add(a);
			}

			if(a.act == eaction.velocity && Time.time >= a.time){
				this.transform.localPosition = a.pos;
				this.rigidbody2D.velocity = a.vector;
				
				remover.Add(a);
			}
			if(a.act == eaction.goal && Time.time >= a.time){
				if(a.player == mt.eplayer.player1){
					mt.mscript.SetGoal(mt.eplayer.player2,false);
				}
				if(a.player == mt.eplayer.player2){
					mt.mscript.SetGoal(mt.eplayer.player1,false);
				}

				remover.Add(a);
			}	

			if(a.act == eaction.arrow && Time.time >= a.time){
				// Scale and rotation are set directly only when the arrow was hidden, so a newly
				// shown arrow starts at the received angle.
				if(!fis.arrow.activeSelf){
					
					fis.arrow.transform.localScale = a.pos;
					fis.arrow.transform.rotation = Quaternion.Euler(0,0,a.vector.x);
					
				}
				
					fis.arrow.SetActive(true);
					
					fis.arrow.transform.localScale = a.pos;
					// Strength is -pos.y: pos.y = -0.5 picks gradient point 0.5, and any strength
					// below 0.3 hides the arrow again.
					fis.arrow.GetComponent<SpriteRenderer>().color  = fis.gcs.Evaluate(a.pos.y*-1);
					
					if(fis.GetComponent<Animator>().enabled){
						fis.GetComponent<Animator>().enabled = false;
					}

					if(a.pos.y*-1 < 0.3f){
						fis.arrow.SetActive(false);
					}

				s_syncTime = 0;
				// The gap since the previous arrow action becomes the interpolation length
				// FixedUpdate uses toward syncEndRotation.
				s_syncDelay = Time.time - s_lastSynchronizationTime;
				s_lastSynchronizationTime = Time.time;				
				syncEndRotation = Quaternion.Euler(0,0,a.vector.x);
				syncStartRotation = fis.arrow.transform.rotation;
			
				remover.Add(a);
			}

			if(a.act == eaction.teleport && Time.time >= a.time){

				// Reflects a.pos through this object's origin in local space, so local (1,2)
				// becomes (-1,-2), then converts it back to world space.
				Vector3 inverse = -1 * transform.InverseTransformPoint(a.pos);
				fis.newPos = transform.TransformPoint(inverse);

				
				mt.mscript.Grid.Add(fis.newPos);
				fis.GetComponent<Animator>().SetTrigger("on");
				remover.Add(a);
			}

			if(a.act == eaction.endTurn && Time.time >= a.time){
				
				mt.mscript.Turn();
				
				remover.Add(a);
			}

		}	
		foreach(action a in remover){
			// List.Remove compares struct values, so it drops the first equal entry.
			act.Remove(a);
		}	
		remover.Clear();
	}

	void FixedUpdate(){

		if(mt.player == mt.eplayer.player2 && fis!=null){
		s_syncTime += Time.fixedDeltaTime;

		// Progress is time since the last arrow action divided by the delay before it: with a 0.1
		// s delay, the arrow is halfway after 0.05 s.
		fis.arrow.transform.rotation = Quaternion.Lerp(syncStartRotation, syncEndRotation, s_syncTime / s_syncDelay);
		}

	}

	public void ResetPosition(){
		this.rigidbody2D.velocity = Vector3.zero;
		this.transform.localPosition = pos;
	}

	void OnCollisionEnter2D(Collision2D obj){

		if(mt.player == mt.eplayer.player1){
			streaming.AddActionVelocity(this.id,this.rigidbody2D.velocity,this.transform.localPosition);
		}

	}

	void OnTriggerEnter2D(Collider2D obj){
		// Only the ball checks goals, only while mt.mscript.goal is false, and only on the side
		// that decides scoring: player1, AI, or the ai and twoplayers modes.
		if(id == "ball" && !mt.mscript.goal && (mt.player == mt.eplayer.player1 || mt.AI || mt.mode == gameModes.emodes.ai || mt.mode == gameModes.emodes.twoplayers)){
			if(obj.tag == "vorota1"){ mt.mscript.SetGoal(mt.eplayer.player2, true); }
			if(obj.tag == "vorota2"){ mt.mscript.SetGoal(mt.eplayer.player1, true); }
		}
	}

	public void SetBallPos(){
	}

	public void AnimPos(){
		float ctime = timePos - Time.time;
		// The factor is remaining time over 0.45 s: 0.45 s before timePos gives endPos, and at
		// timePos it gives pos.
		this.transform.localPosition = Vector2.Lerp(pos, endPos, ctime/0.45f);

		if(Time.time > timePos){
			animPos = false;
		}
	}


	// Update is called once per frame
	void Update () {
		if(deb!=null){
		// Shows how many actions are still pending.
		deb.text = act.Count.ToString();
		}
	


		if(animPos){
			AnimPos();
		}
	}
}
