/*
 * Checks a username under the field "name", and parses two boolean flags from the result.
 */
namespace drataVio.core.actions {
    public class CheckNameExists : AbstractUpdate<CheckNameExists.CheckNameExistsResult> {
        public class CheckNameExistsResult : DefaultResult {
            public bool nameExists;
            public bool credentialsExist;
        }

        public CheckNameExists(string username) : base("checkNameExists") {
            AddField("name", username);
        }
    }
}
