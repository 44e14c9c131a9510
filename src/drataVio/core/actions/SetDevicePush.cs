/*
 * Registers this device's push registration ID under a provider name through "setDevicePush".
 */
namespace drataVio.core.actions {
    public class SetDevicePush : AbstractUpdate<DefaultResult> {
        public SetDevicePush(string providerName, string registrationId) :
			base("setDevicePush") { 
            AddField("providerName", providerName);
            AddField("registrationId", registrationId);
        }
    }
}
