/*
 * Asks "sendDevicePin" to send a PIN to the email, tied to this device's unique ID.
 */
using UnityEngine;

namespace drataVio.core.actions {
    public class SendDevicePin : AbstractUpdate<DefaultResult> {
        public SendDevicePin(string email) :
            base("sendDevicePin") {
            AddField("udid", SystemInfo.deviceUniqueIdentifier);
            AddField("email", email);
        }
    }
}
