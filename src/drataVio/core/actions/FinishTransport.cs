/*
 * Sends a ware type under the action finishTransport.
 */
using drataVio.core.serverEvent;

namespace drataVio.core.actions {
    public sealed class FinishTransport : AbstractUpdate<DefaultResult> {
        public FinishTransport(string wareType) : base("finishTransport") {
            AddField("wareType", wareType);
        }
    }
}
