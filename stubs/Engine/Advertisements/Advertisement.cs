// Stand-in for UnityEngine.Advertisements (the ads SDK): ads are always ready and nothing is shown. A rewarded ad
// reports its result to its callback on the frame loop: Finished, or what a test put into `resultForTest`.
// An interstitial (Show()) only prints.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		// Test setter: the result the next shown ads report.
		public static ShowResult resultForTest = ShowResult.Finished;

		public static bool isShowing {
			get { return false; }
		}

		public static bool IsReady(string placementId) {
			return true;
		}

		public static void Show() {
			Debug.Log("Advertisement.Show interstitial");
		}

		public static void Show(string placementId, ShowOptions showOptions) {
			Debug.Log("Advertisement.Show " + placementId);
			ShowResult result = resultForTest;
			Action<ShowResult> callback = showOptions == null ? null : showOptions.resultCallback;
			if (callback != null) EngineLoop.RunOnMainThread(() => callback(result));
		}
	}
}
