// Stand-in for Google's GoogleAnalyticsV3 plug-in: the analytics service is not rebuilt here, so
// events are written to the log.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) {
		Debug.Log("GoogleAnalyticsV3 LogEvent: " + eventCategory + ", " + eventAction + ", " + eventLabel + ", " + value);
	}
}
