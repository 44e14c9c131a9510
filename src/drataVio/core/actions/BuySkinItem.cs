/*
 * Buys a skin item whose type must exist in the loaded constants, and on success logs its coin
 * price.
 */
using System;
using System.Collections.Generic;
using drataVio.models;
using UnityEngine.Analytics;

namespace drataVio.core.actions {
    public sealed class BuySkinItem : AbstractUpdate<DefaultResult> {
        private readonly string _boughtItem;

        public BuySkinItem(string type) : base("buySkinItem") {
            if (!Models.con.skinItems.ContainsKey(type)) throw new ArgumentException("type = " + type);

            _boughtItem = type;
            AddField("type", type);
        }

        /// <summary>
        /// Reads the item's coins from Models.con after this response's models are stored.
        /// </summary>
        protected override void OnSuccess(DefaultResult result) {
            Constants.SkinItem item = Models.con.skinItems[_boughtItem];
            Analytics.CustomEvent("buySkinItem", new Dictionary<string, object> {
                {"userID", Models.user.userID},
                {"itemType", _boughtItem},
                {"coins", item.coin},
            });
        }
    }
}
