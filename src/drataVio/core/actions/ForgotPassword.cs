/*
 * Sends either a username or an email in the "username" field.
 */
namespace drataVio.core.actions {
    public class ForgotPassword : AbstractUpdate<DefaultResult> {
        public ForgotPassword(string usernameOrEmail) : base("forgotPassword") {
            AddField("username", usernameOrEmail);
        }
    }
}
