/*
 * Drives the computer player for player2. Once per turn it circle-casts from each of its pieces
 * across a fan of directions around the ball, looking for paths that reach the object tagged
 * vorota1 directly, off a border, or via another piece. Each path found becomes an ekick with a
 * priority level; if none is found, the nearest suitable piece is aimed at the ball at level 1.
 * The highest level wins, ki fires it after two seconds, and the parameterless AddKick clears
 * state two seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI : MonoBehaviour
{
	public GameObject ball;
	/// <summary>
	/// Filled in Start with every fishka owned by player2; these are the only pieces the AI ever
	/// moves.
	/// </summary>
	public List<GameObject> gos;
	private GameObject lg;
	private fishka fis;
	private float angle;
	private float addedAngle;
	/// <summary>
	/// Set when at least one candidate kick has been recorded in the current scan.
	/// </summary>
	public bool kick;
	/// <summary>
	/// True from the moment a kick is chosen until the reset; it stops Update from scanning again
	/// during that turn.
	/// </summary>
	public bool kic;
	/// <summary>
	/// True once ki has fired, so the force is applied only once per turn.
	/// </summary>
	public bool addkic;
	private Vector2 direct;
	public float radius;
	public float radiusball;
	/// <summary>
	/// Time.time deadline that gates firing: two seconds after a kick is chosen, and again after
	/// each reset.
	/// </summary>
	private float time;
	public Material debugMat;
	public bool isDebug;
	public List<ekick> kicks;
	public LayerMask layer;
	
	/// <summary>
	/// One candidate shot: the piece to flick, its direction, a priority level where higher wins,
	/// and the path vertices used for the debug line.
	/// </summary>
	public struct ekick
	{
		public Vector2 direction;
		public GameObject obj;
		public int level;
		public List<Vector2> points;
		public GameObject line;

	}

	/// <summary>
	/// Records a candidate; the debug LineRenderer is only created here, and its positions are
	/// filled in later when a kick is chosen.
	/// </summary>
	public void AddKick(Vector2 Vdirection, GameObject Vobj, int Vlevel, List<Vector2>vec)
	{
		ekick k = new ekick();
		k.direction = Vdirection;
		k.obj = Vobj;
		k.level = Vlevel;
		k.points=vec;
		if (isDebug) {
			k.line = new GameObject("line");
			k.line.AddComponent<LineRenderer>();
			k.line.AddComponent<layer_name>().name_layer="debug";
			k.line.GetComponent<LineRenderer>().SetWidth(0.05f,0.05f);
			k.line.transform.position=new Vector3(0,0,-1);
			k.line.GetComponent<LineRenderer>().material=debugMat;
		}
	
		kicks.Add(k);
	}
	/// <summary>
	/// Comparison for List.Sort that orders higher levels first; for levels 6 and 10 it returns
	/// 10-6=4, so the level-10 kick moves ahead.
	/// </summary>
	public int SortLevel(ekick level1, ekick level2)
	{
		return level2.level - level1.level;
	}
	void Start()
	{
		kicks=new List<ekick>();
		gos = new List<GameObject>();
		 ball = GameObject.FindGameObjectWithTag("ball"); 
		// Also hides each AI piece's tap object.
		foreach(fishka go in FindObjectsOfType<fishka>())
		{
			if(go.player==mt.eplayer.player2)
			{
				gos.Add(go.gameObject);
				go.tap.SetActive(false);
			}
		}
	}
	void Update()
	{
		// Forced true every frame, so the mt.AI test below never blocks the scan.
		mt.AI=true;
		if (!mt.findVel && mt.player == mt.eplayer.player2&&mt.AI &&!kic) {
			 lg = null;
				direct = mt.Angle2Vector(angle + addedAngle, 0) * -1;
			foreach(GameObject go in gos)
			{
				// The piece's own collider is off during its casts so they do not stop on the
				// piece itself; it is re-enabled after the sweep.
				go.collider2D.enabled = false;
				addedAngle = -20;
				// Sweeps offsets from -20 up to just under 20 in 0.2 steps, about 200 directions
				// per piece, in whatever units mt.Angle2 returns.
				while (addedAngle < 20)
				{
					angle = mt.Angle2(go.transform.position,ball.transform.position ,0);
					direct = mt.Angle2Vector(angle + addedAngle, 0) * -1;
					RaycastHit2D  hit = Physics2D.CircleCast(go.transform.position, radius, direct, 100, layer);
					if (hit.collider!=null)
					{
						if(hit.collider.gameObject==ball)
						{
							Vector3 point22 = new Vector3(hit.point.x,hit.point.y);
							// The contact point minus the ball centre, negated, gives the line
							// from the contact through the centre, which is the way the struck
							// ball would travel.
							Vector3 angleVector3 = (point22-ball.transform.position);
							Vector3 angle3 = angleVector3.normalized*-1;
							// The struck collider is switched off while casting from its centre so
							// the cast does not stop on it at once, then switched back on.
							hit.collider.gameObject.collider2D.enabled=false;
							RaycastHit2D hit1 = Physics2D.CircleCast(ball.transform.position, radiusball, angle3.normalized, 100,layer);
							hit.collider.gameObject.collider2D.enabled=true;
							
							if(hit1.collider!=null)
							{
								if(hit1.collider.tag == "vorota1")
								{
									kick = true;
									lg = go;
									
									Debug.DrawLine(lg.transform.position,hit.point);
									Debug.DrawLine(hit.transform.position,hit1.point);

									
									
									// Direct shot onto the ball into the goal gets the top level,
									// 10; break ends this piece's sweep at its first success.
									AddKick(direct,lg,10,new List<Vector2>(){lg.transform.position,hit.point,hit.transform.position,hit1.point});
										break;
								}
								else if(hit1.collider.tag == "border")
								{
									Vector3 p = new Vector3(hit1.point.x,hit1.point.y);
									Vector2 n = hit1.normal;
									// The border tangent (-n.y, n.x) is used as the Reflect
									// normal, which mirrors the along-wall part of the incoming
									// vector. Example: floor normal (0,1) gives tangent (-1,0);
									// incoming-reversed (-1,1) becomes (1,1), a proper bounce.
									Vector3 nn = new Vector3(-n.y,n.x).normalized;
									Vector3 ref1 = Vector3.Reflect(ball.transform.position-p, nn).normalized;
									
									RaycastHit2D hit11 = Physics2D.CircleCast(p, radiusball, ref1, 100,layer);
									if(hit11.collider!=null)
									{
										if(hit11.collider.tag == "vorota1")
										{
											kick = true;
											lg = go;
											
											Debug.DrawLine(lg.transform.position,hit.point);
											Debug.DrawLine(hit.transform.position,hit1.point);
											Debug.DrawLine(hit1.point,hit11.point);
											AddKick(direct,lg,9,new List<Vector2>(){lg.transform.position,hit.point,hit.transform.position,hit1.point,hit1.point,hit11.point});
										break;
										}
									}
								}
								
							}
							
						}
						// The piece itself banks off a border and then hits the ball into the
						// goal, ranked 8.
						if(hit.collider.tag == "border")
						{
							Vector3 point = new Vector3(hit.point.x,hit.point.y);
							Vector2 normal = hit.normal;
							Vector3 normal3 = new Vector3(-normal.y,normal.x).normalized;
							Vector3 ref2= Vector3.Reflect(go.transform.position-point, normal3).normalized;
							hit.collider.gameObject.collider2D.enabled=false;
							RaycastHit2D hit11 = Physics2D.CircleCast(point, radiusball, ref2, 100,layer);
							hit.collider.gameObject.collider2D.enabled=true;
							if(hit11.collider != null)
							{
								if(hit11.collider.tag == "ball")
								{
									Vector3 point22 = new Vector3(hit11.point.x,hit11.point.y);
									Vector3 angleVector3 = (point22-hit11.transform.position);
									Vector3 angle3 = angleVector3.normalized*-1;
									hit11.collider.gameObject.collider2D.enabled=false;
									RaycastHit2D hit12 = Physics2D.CircleCast(hit11.transform.position, radiusball, angle3.normalized, 100,layer);
									hit11.collider.gameObject.collider2D.enabled=true;
									if(hit12.collider!=null)
									{
										
										if(hit12.collider.tag == "vorota1")
										{
											kick = true;
											lg = go;
											
											
										
											
											Debug.DrawLine(lg.transform.position,hit.point);
											Debug.DrawLine(hit.point,hit11.point);
											Debug.DrawLine(hit11.transform.position,hit12.point);
											
										
											AddKick(direct,lg,8,new List<Vector2>(){lg.transform.position,hit.point,hit.point,hit11.transform.position,hit12.point});
										break;
										
										}
										
									}
								}
							}
							
						}
						
						// The piece strikes another piece; that piece reaching the ball and goal
						// is ranked 6, or 7 if it first banks off a border.
						if(hit.collider.tag == "Player")
						{
							Vector3 angleVector31 = new Vector3(hit.point.x,hit.point.y);
							Vector3 angle31 = (angleVector31-hit.transform.position).normalized*-1;
							hit.collider.gameObject.collider2D.enabled=false;
							RaycastHit2D hit1 = Physics2D.CircleCast(hit.transform.position, radius, angle31.normalized, 100,layer);
							hit.collider.gameObject.collider2D.enabled=true;
							if(hit1.collider != null)
							{
								
								if(hit1.collider.tag == "ball")
								{
									Vector3 point2 = new Vector3(hit1.point.x,hit1.point.y);
									Vector3 angleVector3 = (point2-hit1.transform.position);
									Vector3 angle3 = angleVector3.normalized*-1;
									hit1.collider.gameObject.collider2D.enabled=false;
									RaycastHit2D hit2 = Physics2D.CircleCast(hit1.transform.position, radiusball, angle3.normalized, 100,layer);
									hit1.collider.gameObject.collider2D.enabled=true;
									if(hit2.collider!=null)
									{
										if(hit2.collider.tag == "vorota1")
										{
											kick = true;
											lg = go;
											
											
										
											
											Debug.DrawLine(lg.transform.position,hit.point);
											Debug.DrawLine(hit.transform.position,hit1.point);
											Debug.DrawLine(hit1.transform.position,hit2.point);
											
										
											AddKick(direct,lg,6,new List<Vector2>(){lg.transform.position,hit.point,hit.transform.position,hit1.point,hit1.transform.position,hit2.point});
										break;
										}
										
									}
								}
								else if(hit1.collider.tag == "border")
								{
									Vector3 point2 = new Vector3(hit1.point.x,hit1.point.y);
									Vector2 normal = hit1.normal;
									Vector3 normal3 = new Vector3(-normal.y,normal.x).normalized;
									Vector3 ref21 = Vector3.Reflect(hit.transform.position-point2, normal3).normalized;
									hit1.collider.gameObject.collider2D.enabled=false;
									RaycastHit2D hit2 = Physics2D.CircleCast(point2, radiusball, ref21, 100,layer);
									hit1.collider.gameObject.collider2D.enabled=true;
									
									if(hit2.collider != null)
									{
										if(hit2.collider.tag == "ball")
										{
											Vector3 point22 = new Vector3(hit2.point.x,hit2.point.y);
											Vector3 angleVector3 = (point22-hit2.transform.position);
											Vector3 angle3 = angleVector3.normalized*-1;
											hit2.collider.gameObject.collider2D.enabled=false;
											RaycastHit2D hit12 = Physics2D.CircleCast(hit2.transform.position, radiusball, angle3.normalized, 100,layer);
											hit2.collider.gameObject.collider2D.enabled=true;
											if(hit12.collider!=null)
											{
												if(hit12.collider.tag == "vorota1")
												{
													kick = true;
													lg = go;
													
		
													
													Debug.DrawLine(lg.transform.position,hit.point);
													Debug.DrawLine(hit.transform.position,hit1.point,new Color32(0xff,0x00,0x00,0xff));
													Debug.DrawLine(hit1.point,hit2.point,new Color32(0xff,0xff,0x00,0xff));
													Debug.DrawLine(hit2.transform.position,hit12.point,new Color32(0xff,0x00,0xff,0xff));
													
												
													AddKick(direct,lg,7,new List<Vector2>(){lg.transform.position,
																hit.point,
																hit.transform.position,
																hit1.point,
																hit1.point,
																hit2.point,
																hit2.transform.position,
																hit12.point});
										break;
												}
												
											}
										}
									}
								}
							}
						}
		
					}
					// Step size sets scan resolution and cost: all pieces times about 200 casts,
					// plus follow-up casts, in the frame where the scan runs.
					addedAngle+=0.2f;
				}
				go.collider2D.enabled = true;
				// The ball's collider may have been disabled inside a branch; this makes sure it
				// ends the scan enabled.
				ball.collider2D.enabled = true;
			}
			// No path to the goal was found, so fall back to a plain shot at the ball.
			if(lg==null)
			{
				List<GameObject> goList =new List<GameObject>();
				float dist1= 10000000000;
				foreach(GameObject go in gos)
				{
					// Prefers pieces whose x is greater than the ball's; only if there are none is
					// the nearest piece overall used.
					if(ball.transform.position.x<go.transform.position.x)
					{
						goList.Add(go);
						}
				}
				if(goList.Count==0)
				{
						foreach(GameObject go in gos)
						{
							float dis= Vector2.Distance(go.transform.position,ball.transform.position);
							if(dis<dist1)
							{
									lg=go;
									dist1=dis;
							}
					}
				}
				
				if(goList.Count>0)
				{
					foreach(GameObject go in goList)
					{
						float dis= Vector2.Distance(go.transform.position,ball.transform.position);
						if(dis<dist1)
						{
							lg=go;
							dist1=dis;
						}
					}
				}
					fis= lg.GetComponent<fishka>();
				angle = mt.Angle2(ball.transform.position,lg.transform.position ,0);
				kick = true;
				// A small random offset from the ball-to-piece angle keeps fallback shots from
				// repeating exactly.
				addedAngle = Random.Range(-1f,1f);
				direct = mt.Angle2Vector(angle + addedAngle, 0);
				AddKick(direct,lg,1,new List<Vector2>());
			}
			// Sorts candidates, picks the best, and sets kic so the next frames go straight to the
			// timed firing check.
			if(kicks.Count>0 && kick && !kic)
			{
				kic = true;
				time = Time.time+2;
				kicks.Sort(SortLevel);
				lg = kicks[0].obj;
				direct =kicks[0].direction;
				if(isDebug)
				{
				foreach(ekick k in kicks)
				{
						LineRenderer line = k.line.GetComponent<LineRenderer>();
						line.SetVertexCount(k.points.Count);
						int i = 0;
						foreach(Vector2 vec in k.points)
						{
							line.SetPosition(i,vec);
							i++;
						}
				}
					// The chosen path is drawn red; the other candidates keep their default
					// colours.
					kicks[0].line.GetComponent<LineRenderer>().SetColors(new Color32(0xff,0x00,0x00,0xff),new Color32(0xff,0x00,0x00,0xff));
				}
			}
		}
		// Fires only after the deadline, while it is still player2's turn and mt.findVel is false,
		// and at most once per chosen kick.
		if(Time.time>time&&kic&&mt.player == mt.eplayer.player2&&!mt.findVel&&!addkic&&lg!=null)
		{
			addkic = true;
			ki();
			
			
			
		}
	}
	public void ki()
	{
		// Invoke finds the reset by name, so renaming the parameterless AddKick would silently
		// stop the reset.
		Invoke("AddKick",2);
		mt.mscript.Kick();
		// Force is the normalized direction times twice mt.force, so aim and strength are
		// independent.
		lg.rigidbody2D.AddForce(direct.normalized*mt.force*2);
	}
	/// <summary>
	/// Clears all turn state and destroys the debug lines so the next player2 turn scans afresh;
	/// the new deadline delays firing by another two seconds.
	/// </summary>
	public void AddKick()
	{
		lg = null;
		kic = false;
		kick=false;
		addkic=false;
		time=Time.time+2;
		foreach(ekick k in kicks) if(k.line!=null) Destroy(k.line);
		kicks.Clear();
		}
}
