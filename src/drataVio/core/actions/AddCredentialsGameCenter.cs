/*
 * Sends five Game Center verification fields under the action addCredentialsGameCenter.
 */
using System.Collections.Generic;
using static drataVio.core.PlayPlatformHelper;

namespace drataVio.core.actions{
    public class AddCredentialsGameCenter : AbstractUpdate<AddCredentialsGameCenter.Result> {
        /// <summary>
        /// Extends the default result with account status, achievements and a name-to-number
        /// rankings map; AddDeviceWithGameCenter reuses this type.
        /// </summary>
        public sealed class Result : DefaultResult {
            public string accountStatus;
            public List<PlayPlatformAchievement> achievements;
            public Dictionary<string, long> rankings;
        }

        public AddCredentialsGameCenter(string playerID, string publicKeyUrl, string signatureBase64,
                string saltBase64, string timestamp) : base("addCredentialsGameCenter") {
            AddField("playerID", playerID);
            AddField("publicKeyUrl", publicKeyUrl);
            AddField("signatureBase64", signatureBase64);
            AddField("saltBase64", saltBase64);
            AddField("timestamp", timestamp);
        }
    }
}
