/*
 * Submits an Apple receipt string through "payApplePayment" and expects the default result.
 */
namespace drataVio.core.actions {
    public class PayApplePayment : AbstractUpdate<DefaultResult> {
        public PayApplePayment(string receipt) :
			base("payApplePayment") { 
			AddField("receipt", receipt);
        }
    }
}
