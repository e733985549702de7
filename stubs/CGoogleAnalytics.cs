// Stand-in for the Google Analytics component (CGoogleAnalytics, GoogleAnalyticsForApps): prints events and sessions as [analytics], sends nothing.
using UnityEngine;

public class GoogleAnalyticsForApps {
	public void TrackEvent(string category, string action, string label, int value) { Host.Output.WriteLine("[analytics] event " + category + " | " + action + " | " + label + " | " + value); }
	public void TrackSession(bool start) { Host.Output.WriteLine("[analytics] session " + (start ? "start" : "end")); }
}

public class CGoogleAnalytics : MonoBehaviour {
	public GoogleAnalyticsForApps analytics = new GoogleAnalyticsForApps();
}
