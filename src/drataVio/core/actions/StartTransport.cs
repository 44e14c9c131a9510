/*
 * Starts a transport for the given ware type through "startTransport".
 */
namespace drataVio.core.actions {
	public sealed class StartTransport : AbstractUpdate<DefaultResult> {
		public StartTransport(string wareType) : 
			base("startTransport") { 
			AddField("wareType", wareType);
		}
	}
}
