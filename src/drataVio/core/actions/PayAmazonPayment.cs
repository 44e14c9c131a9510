/*
 * Submits an Amazon purchase through "payAmazonPayment" with the store user ID and receipt ID,
 * expecting only the default result.
 */
namespace drataVio.core.actions {
    public class PayAmazonPayment : AbstractUpdate<DefaultResult> {
        public PayAmazonPayment(string amazonUserID, string receiptID) :
			base("payAmazonPayment") { 
			AddField("amazonUserID", amazonUserID);
			AddField("receiptID", receiptID);
        }
    }
}
