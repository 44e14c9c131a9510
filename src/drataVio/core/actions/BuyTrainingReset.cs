/*
 * Sends a reset type under the action buyTrainingReset.
 */
namespace drataVio.core.actions {
    public sealed class BuyTrainingReset : AbstractUpdate<DefaultResult> {
        public BuyTrainingReset(string resetType) : base("buyTrainingReset") {
            AddField("type", resetType);
        }
    }
}
