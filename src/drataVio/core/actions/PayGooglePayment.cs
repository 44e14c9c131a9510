/*
 * Submits a Google purchase through "payGooglePayment" as the receipt JSON string plus its
 * signature.
 */
namespace drataVio.core.actions {
    public class PayGooglePayment : AbstractUpdate<DefaultResult> {
        public PayGooglePayment(string receiptJsonString, string signature) :
			base("payGooglePayment") { 
			AddField("receiptJsonString", receiptJsonString);
			AddField("signature", signature);
        }
    }
}
