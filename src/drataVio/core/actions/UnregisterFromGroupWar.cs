/*
 * Sends the field-less "unregisterFromGroupWar" action and expects only the default result.
 */
namespace drataVio.core.actions {
    public sealed class UnregisterFromGroupWar : AbstractUpdate<DefaultResult> {
        public UnregisterFromGroupWar() :
			base("unregisterFromGroupWar") { 
        }
    }
}
