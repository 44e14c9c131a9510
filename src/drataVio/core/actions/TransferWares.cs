/*
 * Requests "transferWares" for a building type. Building it also completes the tutorial's transfer
 * step if it is still open.
 */
using drataVio.tutorial;

namespace drataVio.core.actions {
    public sealed class TransferWares : AbstractUpdate<DefaultResult> {
        public TransferWares(string buildingType) :
			base("transferWares") { 
            AddField("type", buildingType);

            // Runs at construction, before any server reply, so the step is completed even if the
            // request later fails.
            if (!Tutorial.TransferWaresStep().IsCompleted()) {
                Tutorial.TransferWaresStep().Complete();
            }
        }
    }
}
