/*
 * Sends the same five Game Center fields as AddCredentialsGameCenter, but under
 * addDeviceWithGameCenter, and parses the same result type.
 */
namespace drataVio.core.actions{
    public class AddDeviceWithGameCenter : AbstractUpdate<AddCredentialsGameCenter.Result> {
        public AddDeviceWithGameCenter(string playerID, string publicKeyUrl, string signatureBase64,
                string saltBase64, string timestamp) : base("addDeviceWithGameCenter") {
            AddField("playerID", playerID);
            AddField("publicKeyUrl", publicKeyUrl);
            AddField("signatureBase64", signatureBase64);
            AddField("saltBase64", saltBase64);
            AddField("timestamp", timestamp);
        }
    }
}
