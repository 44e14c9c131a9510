/*
 * Sends a player ID and access token under addDeviceWithGooglePlay, sharing
 * AddCredentialsGooglePlay's result type.
 */
namespace drataVio.core.actions {
    public class AddDeviceWithGooglePlay : AbstractUpdate<AddCredentialsGooglePlay.Result> {
        public AddDeviceWithGooglePlay(string playerID, string accessToken) : base("addDeviceWithGooglePlay") {
            AddField("playerID", playerID);
            AddField("accessToken", accessToken);
        }
    }
}
