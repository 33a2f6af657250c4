// Stand-in for UnityEngine.Analytics (the analytics service is not here): CustomEvent records each event in
// Analytics.Events (cleared by EngineLoop.Reset) and prints it as one line.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		InvalidData,
	}

	public static class Analytics
	{
		static readonly List<KeyValuePair<string, Dictionary<string, object>>> events = new List<KeyValuePair<string, Dictionary<string, object>>>();

		static Analytics() { EngineLoop.Resetting += () => events.Clear(); }

		public static IList<KeyValuePair<string, Dictionary<string, object>>> Events { get { return events.AsReadOnly(); } }

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
			var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
			events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));
			Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)) + "}");
			return AnalyticsResult.Ok;
		}
	}
}
