/*
 * Sends a reset type under the action buyAndStartTrainingReset, with no local check.
 */
using drataVio.core.serverEvent;

namespace drataVio.core.actions {
    public sealed class BuyAndStartTrainingReset : AbstractUpdate<DefaultResult> {
        public BuyAndStartTrainingReset(string resetType) : base("buyAndStartTrainingReset") {
            AddField("type", resetType);
        }
    }
}
