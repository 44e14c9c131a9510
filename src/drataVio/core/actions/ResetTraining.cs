/*
 * Resets training of the given kind through "resetTraining", sent as "type".
 */
namespace drataVio.core.actions {
    public sealed class ResetTraining : AbstractUpdate<DefaultResult> {
        public ResetTraining(string resetType) :
			base("resetTraining") { 
            AddField("type", resetType);
        }
    }
}
