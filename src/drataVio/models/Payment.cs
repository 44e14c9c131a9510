using drataVio.core.actions;

namespace drataVio.models {
/// <summary>
/// The payment offer, as the server sends it on refreshPayment.
/// </summary>
public static class Payment {
        public sealed class Offer {
        }

        /// <summary>
        /// Nothing is kept before the first Refresh.
        /// </summary>
        public static void Init() {
        }

        /// <summary>
        /// Asks the server for the current offer, e.g. after a purchase was paid.
        /// </summary>
        public static void Refresh() {
                new RefreshPayment().Run();
        }
}
}
