/*
 * Buys charges of a booster item whose type must exist in the loaded constants, and on success
 * records an analytics event.
 */
using System;
using System.Collections.Generic;
using drataVio.models;
using UnityEngine.Analytics;

namespace drataVio.core.actions {
    public sealed class BuyBoosterItem : AbstractUpdate<DefaultResult> {
        private readonly int _num;
        private readonly string _boughtItem;

        public BuyBoosterItem(string type, int num) : base("buyBoosterItem") {
            if (!Models.con.boosterItems.ContainsKey(type)) throw new ArgumentException("type = " + type);
            _boughtItem = type;
            _num = num;
            AddField("type", type);
            AddField("charges", num);
        }

        /// <summary>
        /// The reported coins are the item's coin value from the constants, not multiplied by
        /// charges: for example, 5 charges of a 10-coin item still report 10.
        /// </summary>
        protected override void OnSuccess(DefaultResult result) {
            Constants.BoosterItem item = Models.con.boosterItems[_boughtItem];
            Analytics.CustomEvent("buyBoosterItem", new Dictionary<string, object> {
                {"userID", Models.user.userID},
                {"itemType", _boughtItem},
                {"charges", _num},
                {"coins", item.coin},
            });
        }
    }
}
