/*
 * Buys a premium item whose type must exist in the loaded constants, and on success records its
 * coin price.
 */
using System;
using System.Collections.Generic;
using drataVio.models;
using UnityEngine.Analytics;

namespace drataVio.core.actions {
    public sealed class BuyPremiumItem : AbstractUpdate<DefaultResult> {
        private readonly string _boughtItem;

        public BuyPremiumItem(string type) : base("buyPremiumItem") {
            if (!Models.con.premiumItems.ContainsKey(type)) throw new ArgumentException("type = " + type);
            _boughtItem = type;
            AddField("type", type);
        }

        /// <summary>
        /// The coin value is read from Models.con after the response has updated it.
        /// </summary>
        protected override void OnSuccess(DefaultResult result) {
            Constants.PremiumItem item = Models.con.premiumItems[_boughtItem];

            Analytics.CustomEvent("buyPremiumItem", new Dictionary<string, object> {
                {"userID", Models.user.userID},
                {"itemType", _boughtItem},
                {"coins", item.coin},
            });
        }
    }
}
