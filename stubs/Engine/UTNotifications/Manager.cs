// Stand-in for the UTNotifications push SDK: no notifications are shown. Each Initialize reports the device's
// registration id once, on the frame loop, to the OnSendRegistrationId handlers.
using UnityEngine;

namespace UTNotifications {
	public class Manager {
		public delegate void OnSendRegistrationIdHandler(string providerName, string registrationId);

		static Manager s_Instance;

		public static Manager Instance {
			get {
				if (s_Instance == null) s_Instance = new Manager();
				return s_Instance;
			}
		}

		public event OnSendRegistrationIdHandler OnSendRegistrationId;

		public bool NotificationsEnabled { get; private set; } = true;

		public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false) {
			string providerName = Application.platform == RuntimePlatform.IPhonePlayer ? "APNS" : "GooglePlay";
			string registrationId = "local-push." + SystemInfo.deviceUniqueIdentifier;
			EngineLoop.RunOnMainThread(() => {
				if (OnSendRegistrationId != null) OnSendRegistrationId(providerName, registrationId);
			});
			return true;
		}

		public void SetNotificationsEnabled(bool enabled) {
			NotificationsEnabled = enabled;
		}
	}
}
