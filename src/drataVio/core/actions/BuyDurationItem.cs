/*
 * Buys a duration item whose type must exist in the loaded constants, and on success records its
 * coin price.
 */
using System;
using System.Collections.Generic;
using drataVio.models;
using UnityEngine.Analytics;

namespace drataVio.core.actions {
    public sealed class BuyDurationItem : AbstractUpdate<DefaultResult> {
        private readonly string _boughtItem;

        public BuyDurationItem(string type) : base("buyDurationItem") {
            if (!Models.con.durationItems.ContainsKey(type)) throw new ArgumentException("type = " + type);
            _boughtItem = type;
            AddField("type", type);
        }

        /// <summary>
        /// Runs after the response has updated the models, and reports the item's coin value from
        /// the constants as they stand then.
        /// </summary>
        protected override void OnSuccess(DefaultResult result) {
            Constants.DurationItem item = Models.con.durationItems[_boughtItem];

            Analytics.CustomEvent("buyDurationItem", new Dictionary<string, object> {
                {"userID", Models.user.userID},
                {"itemType", _boughtItem},
                {"coins", item.coin},
            });
        }
    }
}
