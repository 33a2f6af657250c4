/*
 * Builds a custom analytics event from an enum and a flat list of alternating key and value
 * strings. The strings are paired into a dictionary and passed to Unity's CustomEvent.
 */
using System.Collections.Generic;
using UnityEngine;

public class Analytics
{
	static void RecordEvent(string evt, Dictionary<string, object> parameters)
	{
		UnityEngine.Analytics.Analytics.CustomEvent(evt, parameters);
	}

	public static void LogEvent(AnalyticsEvents evt, params string[] eventData)
	{
		// An odd count would leave the last key without a value, so the event is logged as an
		// error and dropped.
		if (eventData.Length % 2 != 0)
		{
			Debug.LogError("Analytics: tried to log event " + evt + " with uneven event Data");
			return;
		}

		var paremeters = new Dictionary<string, object>();

		for (int i = 0; i < eventData.Length; i += 2)
		{
			paremeters.Add(eventData[i], eventData[i + 1]);
		}

		RecordEvent(evt.ToString(), paremeters);
	}
}
