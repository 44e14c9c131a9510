/*
 * Sends a user ID and a new rank under changeMemberRank.
 */
namespace drataVio.core.actions {
    public sealed class ChangeMemberRank : AbstractUpdate<DefaultResult> {
        public ChangeMemberRank(int userID, int newRank) : base("changeMemberRank") {
            AddField("userID", userID);
            AddField("newRank", newRank);
        }
    }
}
