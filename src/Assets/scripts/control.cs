/*
 * Pairs double-tapped pieces. Each frame it scans the fishka objects found at start and takes the
 * first and the last with doubleTap set. When two exist, it pushes them with mt.force along
 * angleX+180 and angleX, which point in opposite directions, then clears their state and streams
 * the kick.
 */
using UnityEngine;

public class control : MonoBehaviour {

	public fishka[] fis;

	// Use this for initialization
	void Start () {
		fis = FindObjectsOfType<fishka> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (fis != null) {
		fishka tf1 = null; //первая фишка
		fishka tf2 = null; // вторая фишка
		foreach (fishka s in fis) {
			if(s.doubleTap == true && tf1!=null){
				tf2 = s;
			}
			if(s.doubleTap == true && tf1==null){
				tf1 = s;
			}
		}

		if (tf1!=null && tf2!=null) {
			float angleX = mt.Angle2(tf1.transform.position, tf2.transform.position, 0);

			Vector2 fPower =  mt.Angle2Vector(angleX+180, 0).normalized;
			tf1.rigidbody2D.AddForce(fPower*mt.force);

			fPower =  mt.Angle2Vector(angleX, 0).normalized;
			tf2.rigidbody2D.AddForce(fPower*mt.force);

			tf1.doubleTap = false;
			tf2.doubleTap = false;
			tf1.selected = false;
			tf2.selected = false;
			tf1.AnimDouble.SetTrigger("off");
			tf2.AnimDouble.SetTrigger("off");

			// Only tf2's id and force go into the stream.
			streaming.AddActionKick(tf2.id, fPower*mt.force, transform.localPosition);
			mt.kick = true;
			mt.mscript.Kick();
			
		}



		}
		
	}
}
