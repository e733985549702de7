using UnityEngine;

// The 30-second turn time: main calls Turn() when it runs out.
public class timer : MonoBehaviour {

	public void Turn () {
		if (mt.player == mt.eplayer.none || mt.kick || mt.mscript.goal) {
			return;
		}
		mt.motion = false;
		if (mt.player == mt.eplayer.player1) {
			mt.player = mt.eplayer.player2;
			streaming.AddActionEndTurn (mt.player);
		} else {
			mt.player = mt.eplayer.player1;
		}
		mt.mscript.setAnimUserState (mt.player);
	}
}
