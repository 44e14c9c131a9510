/*
 * Sends a player ID and access token under the action addCredentialsGooglePlay.
 */
using System.Collections.Generic;
using static drataVio.core.PlayPlatformHelper;

namespace drataVio.core.actions {
    public class AddCredentialsGooglePlay : AbstractUpdate<AddCredentialsGooglePlay.Result> {
        /// <summary>
        /// Adds account status, achievements and rankings to the default result;
        /// AddDeviceWithGooglePlay reuses this type.
        /// </summary>
        public sealed class Result : DefaultResult {
            public string accountStatus;
            public List<PlayPlatformAchievement> achievements;
            public Dictionary<string, long> rankings;
        }

        public AddCredentialsGooglePlay(string playerID, string accessToken) : base("addCredentialsGooglePlay") {
            AddField("playerID", playerID);
            AddField("accessToken", accessToken);
        }
    }
}
