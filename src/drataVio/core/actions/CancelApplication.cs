/*
 * Withdraws an application to a group, identified by group ID.
 */
namespace drataVio.core.actions {
    public sealed class CancelApplication : AbstractUpdate<DefaultResult> {
        public CancelApplication(int groupID) : base("cancelApplication") {
            AddField("groupID", groupID);
        }
    }
}
