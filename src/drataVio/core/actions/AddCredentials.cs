/*
 * Sends an email address under the action addCredentials.
 */
namespace drataVio.core.actions {
    public class AddCredentials : AbstractUpdate<DefaultResult> {
        public AddCredentials(string email) : base("addCredentials") {
            AddField("email", email);
        }
    }
}
