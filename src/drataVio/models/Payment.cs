using drataVio.core.actions;

namespace drataVio.models {
/// <summary>
/// Keeps the current payment offer, as the server sends it on refreshPayment.
/// </summary>
public static class Payment {
        public sealed class Offer {
        }

        private static Offer _offer;

        /// <summary>
        /// Starts without an offer; the first Refresh loads it.
        /// </summary>
        public static void Init() {
                _offer = null;
        }

        /// <summary>
        /// Asks the server for the current offer, e.g. after a purchase was paid.
        /// </summary>
        public static void Refresh() {
                new RefreshPayment().Run(result => _offer = result.offer);
        }
}
}
