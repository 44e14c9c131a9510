// Stand-in for the UTNotifications push SDK: no notifications are shown. Each Initialize reports the device's
// registration id once, on the frame loop, to the OnSendRegistrationId handlers.
using UnityEngine;

namespace UTNotifications {
	public class Manager {
		public delegate void OnSendRegistrationIdHandler(string providerName, string registrationId);

		public static readonly Manager Instance = new Manager();

		public event OnSendRegistrationIdHandler OnSendRegistrationId;

		public void Initialize(bool willHandleReceivedNotifications, int startId, bool incrementalId) {
			string providerName = "GooglePlay";
			string registrationId = "local-push." + SystemInfo.deviceUniqueIdentifier;
			EngineLoop.RunOnMainThread(() => {
				if (OnSendRegistrationId != null) OnSendRegistrationId(providerName, registrationId);
			});
		}

		public void SetNotificationsEnabled(bool enabled) {
		}
	}
}
