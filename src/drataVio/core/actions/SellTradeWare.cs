/*
 * Sells the given trade ware type through "sellTradeWare"; default result only.
 */
namespace drataVio.core.actions {
    public sealed class SellTradeWare : AbstractUpdate<DefaultResult> {
		public SellTradeWare (string wareType) : 
			base("sellTradeWare" ) {
			AddField("wareType", wareType);
		}
	}
}
