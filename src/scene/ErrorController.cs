/*
 * Unity component that shows or hides two error panel objects. IsShowingError checks each panel's
 * own active flag, so a panel under an inactive parent still counts.
 */
using UnityEngine;

namespace scene {
public class ErrorController : MonoBehaviour {
        public GameObject networkNotReachable;
        public GameObject internalJson;

        public ErrorController() {}

        public void ShowNetworkNotReachable() { networkNotReachable.SetActive(true); }
        public void ShowInternalJson() { internalJson.SetActive(true); }

        public void HideAllErrors() {
                networkNotReachable.SetActive(false);
                internalJson.SetActive(false);
        }

        public bool IsShowingError() {
                return networkNotReachable.activeSelf || internalJson.activeSelf;
        }
}
}
