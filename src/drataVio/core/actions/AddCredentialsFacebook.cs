/*
 * Sends a Facebook token under the action addCredentialsFacebook.
 */
namespace drataVio.core.actions{
    public class AddCredentialsFacebook : AbstractUpdate<DefaultResult> {
        public AddCredentialsFacebook(string facebookToken) : base("addCredentialsFacebook") {
            AddField("facebookToken", facebookToken);
        }
    }
}
