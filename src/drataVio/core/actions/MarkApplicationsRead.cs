/*
 * Sends the field-less "markApplicationsRead" action and expects only the default result.
 */
namespace drataVio.core.actions {
    class MarkApplicationsRead : AbstractUpdate<DefaultResult> {
        public MarkApplicationsRead() :
            base("markApplicationsRead") {
        }
    }
}
