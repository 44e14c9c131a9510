/*
 * Forwards a store receipt string in the "receipt" field and expects only the default result.
 */
namespace drataVio.core.actions {
    public class PayMicrosoftPayment : AbstractUpdate<DefaultResult> {
        public PayMicrosoftPayment(string receipt) :
			base("payApplePayment") { 
			AddField("receipt", receipt);
        }
    }
}
