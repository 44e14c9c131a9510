/*
 * Starts the session with "initApp", sending the device ID, platform number, device name and
 * model. It also sends the stored token, udid and client version when the stored token differs
 * from the current one. On success the stored values are replaced with the current ones. PIN entry
 * or update warning screens are then queued to open once the UI reports it is initialized.
 */
using drataVio.models;
using scene.ui;
using UnityEngine;

namespace drataVio.core.actions {
	public sealed class InitApp : AbstractUpdate<InitApp.Result> {
        private DeviceIdentifierStorage _dis;

        public InitApp() :
			base("initApp") { 
			AddField("udid", SystemInfo.deviceUniqueIdentifier);
            AddField("platform", ((int)Application.platform).ToString());
			AddField("deviceName", SystemInfo.deviceName);
			AddField ("deviceModel", SystemInfo.deviceModel);

            _dis = DeviceIdentifierStorage.TryReadFromFile();
            // A missing or empty stored token, or one equal to the current token, adds no old
            // fields.
            if (!string.IsNullOrEmpty(_dis.token) && _dis.token != App.instance.token) {
                AddField("oldToken", _dis.token);
                AddField("oldUdid", _dis.udid);
                AddField("oldClientVersion", _dis.clientVersion);
            }
		}

		protected override void OnSuccess(Result result) {
		    // Saving here rather than in the constructor means the stored values change only once
		    // the server has accepted the request.
		    _dis.UpdateAndSave(App.instance.token, SystemInfo.deviceUniqueIdentifier, App.APP_VERSION);

            if (result.hasActivePin) {
                // Subscribes to the initialized event instead of showing the screen at once. The
                // PIN and update screens can both be queued.
                UiController.InitializedEvent += delegate {
                    UiController.overlay.ShowFullscreen("enterPin");
                };
            }

		    if (result.needsUpdate) {
		        UiController.InitializedEvent += delegate {
		            UiController.overlay.ShowFullscreen("updateWarning");
		        };
            }
		}

        public sealed class Result : DefaultResult {
            public bool hasActivePin;
			public bool needsUpdate;
		}
	}
}
