/*
 * Sends claimXmasReward with no fields beyond the standard ones.
 */
namespace drataVio.core.actions {
    public sealed class ClaimXmasReward : AbstractUpdate<DefaultResult> {
        public ClaimXmasReward() : base("claimXmasReward") {
        }
    }
}
