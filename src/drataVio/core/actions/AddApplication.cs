/*
 * Sends an application to a group, with a message, under the action addApplication.
 */
namespace drataVio.core.actions {
    public sealed class AddApplication : AbstractUpdate<DefaultResult> {
        public AddApplication(int groupID, string message) : base("addApplication") {
            AddField("groupID", groupID);
            AddField("message", message);
        }
    }
}
