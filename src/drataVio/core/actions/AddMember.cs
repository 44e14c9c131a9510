/*
 * Sends a user ID under the action addMember.
 */
namespace drataVio.core.actions {
    public sealed class AddMember : AbstractUpdate<DefaultResult> {
        public AddMember(int userID) : base("addMember") {
            AddField("userID", userID);
        }
    }
}
