/*
 * Sends the field-less "refresh" action and expects only the default result.
 */
namespace drataVio.core.actions {
    public sealed class Refresh : AbstractUpdate<DefaultResult> {
		public Refresh() : 
			base("refresh") { 
		}
	}
}
