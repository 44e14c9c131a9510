// Stand-in for UnityEngine.Analytics: custom events are printed, not sent anywhere.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics {
	public static class Analytics {
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			string data = eventData == null ? string.Empty : string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value));
			Debug.Log("Analytics.CustomEvent " + customEventName + " {" + data + "}");
		}
	}
}
