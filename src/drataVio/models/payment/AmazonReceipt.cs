/*
 * Data of an Amazon purchase receipt: sandbox flag, user id, receipt id.
 */
namespace drataVio.models.payment
{
        public class AmazonReceipt
        {
                public bool isSandbox;
                public string userId;
                public string receiptId;
        }
}
