/*
 * Sends an email and a password under the action createCredentials.
 */
namespace drataVio.core.actions {
    public class CreateCredentials : AbstractUpdate<DefaultResult> {

        public CreateCredentials(string email, string password) : base("createCredentials") {
            AddField("email", email);
            AddField("password", password);
        }
    }
}
