/*
 * Sends the field-less "markQuestsRead" action and expects only the default result.
 */
namespace drataVio.core.actions {
    class MarkQuestsRead : AbstractUpdate<DefaultResult> {
        public MarkQuestsRead() :
            base("markQuestsRead") {
        }
    }
}
