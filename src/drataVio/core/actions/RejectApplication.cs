/*
 * Rejects one user's group application by user ID through "rejectApplication".
 */
namespace drataVio.core.actions {
    public sealed class RejectApplication : AbstractUpdate<DefaultResult> {
		public RejectApplication (int userID) : 
			base("rejectApplication") {
			AddField ("userID", userID);
		}
	}
}
