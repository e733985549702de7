/*
 * Static helpers that send Google Analytics events through ga. Awake fills ga from the inspector
 * field gas, and each helper does nothing while ga is null. The object survives scene loads, and
 * Start reports the money bucket once.
 */
using UnityEngine;

public class gstat_manager : MonoBehaviour {

	public CGoogleAnalytics gas;
	public static CGoogleAnalytics ga;

	public static void SetMoney()
	{
		// Keeps the largest threshold that money reaches, because each later check overwrites the
		// earlier one. For example, 7500 gives 5000, and anything under 100 stays 0.
		int i = 0;
		if(mt.money>=100)
			i=100;
		if(mt.money>=500)
			i = 500;
		if(mt.money>=1000)
			i = 1000;
		if(mt.money>=5000)
			i = 5000;
		if(mt.money>=10000)
			i = 10000;
		if(mt.money>=20000)
			i = 20000;
		if(mt.money>=50000)
			i = 50000;
		if(mt.money>=75000)
			i = 75000;
		if(mt.money>=100000)
			i = 100000;

		if(mt.money>=500000)
			i = 500000;

		if(mt.money>=1000000)
			i = 1000000;

		if(ga!=null)
		{

			ga.analytics.TrackEvent("Action in Game","Money view","Money view - "+i,i);

		}
	}

	public static void SetRoomBid(int room)
	{
		if(ga!=null)
		{

			ga.analytics.TrackEvent("Action in Game","Room bid","Room bid - "+room,room);
			
		}
	}

	public static void SetGameMode(gameModes.emodes mode)
	{
		if(ga!=null)
		{
			
			// Mode events always carry a value of 1.
			ga.analytics.TrackEvent("Action in Game","Game mode - "+mode.ToString(),mode.ToString(),1);
			
		}
	}

	public static void SetSkin(string type)
	{
		if(ga!=null)
		{
			
			ga.analytics.TrackEvent("Action in Game","Skin Selected - "+type,type,1);
			
		}
	}
	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad (gameObject);
		ga = gas;
	}
	void Start () {
		SetMoney();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
