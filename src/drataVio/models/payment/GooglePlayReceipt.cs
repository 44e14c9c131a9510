/*
 * Data of a Google Play purchase: receipt JSON and its signature.
 */
namespace drataVio.models.payment
{
        public class GooglePlayReceipt
        {
                public string json;
                public string signature;
        }
}
