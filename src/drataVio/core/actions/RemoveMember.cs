/*
 * Removes one member by user ID through "removeMember"; default result only.
 */
namespace drataVio.core.actions {
    public sealed class RemoveMember : AbstractUpdate<DefaultResult> {
		public RemoveMember (int userID) : 
			base("removeMember") {
			AddField("userID", userID);
		}
	}
}
