/*
 * Unloads the transport of the given ware type through "unloadTransport".
 */
namespace drataVio.core.actions {
    public sealed class UnloadTransport : AbstractUpdate<DefaultResult> {

		public UnloadTransport(string wareType) : base("unloadTransport") { 
			AddField ("wareType", wareType);
		}
    }
}
