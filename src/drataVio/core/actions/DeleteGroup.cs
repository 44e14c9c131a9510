/*
 * Sends deleteGroup with no extra fields.
 */
using drataVio.core.serverEvent;

namespace drataVio.core.actions {
    public sealed class DeleteGroup : AbstractUpdate<DefaultResult> {
        public DeleteGroup() : base("deleteGroup") {
        }
    }
}
