using UnityEngine;

// The 30-second turn time: main calls Turn() when it runs out.
public class timer : MonoBehaviour {

	public void Turn () {
		if (mt.player == mt.eplayer.none || mt.kick || mt.mscript.goal) {
			return;
		}
		bool mine = mt.player == mt.eplayer.player1;
		mt.mscript.Turn ();
		if (mine) {
			streaming.AddActionEndTurn (mt.player);
		}
	}
}
