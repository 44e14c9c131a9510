/*
 * Sends the field-less "markBattlesRead" action and expects only the default result.
 */
namespace drataVio.core.actions {
    class MarkBattlesRead : AbstractUpdate<DefaultResult> {
        public MarkBattlesRead() :
            base("markBattlesRead") {
        }
    }
}
