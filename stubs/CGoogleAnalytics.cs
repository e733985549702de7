// Stand-in for the Google Analytics component (CGoogleAnalytics, GoogleAnalyticsForApps): records events and sessions, sends nothing.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsForApps {
	public List<string> events = new List<string>();
	public int sessions;
	public void TrackEvent(string category, string action, string label, int value) { events.Add(category + "|" + action + "|" + label + "|" + value); }
	public void TrackSession(bool start) { if (start) sessions++; }
}

public class CGoogleAnalytics : MonoBehaviour {
	public GoogleAnalyticsForApps analytics = new GoogleAnalyticsForApps();
}
