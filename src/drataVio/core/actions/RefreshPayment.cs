/*
 * Calls "refreshPayment" without fields and reads the current payment offer from the reply's offer
 * field.
 */
using drataVio.models;

namespace drataVio.core.actions {
    public sealed class RefreshPayment : AbstractUpdate<RefreshPayment.Result> {
        public RefreshPayment() :
			base("refreshPayment") { 
        }

        public class Result : DefaultResult {
            public Payment.Offer offer;
        }
    }
}
