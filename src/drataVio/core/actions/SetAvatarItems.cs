/*
 * Saves the avatar item selection with its coin price through "setAvatarItems". On success it
 * records an analytics event for each item that was newly bought.
 */
using System.Collections.Generic;
using drataVio.models;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.Analytics;

namespace drataVio.core.actions {
    public sealed class SetAvatarItems : AbstractUpdate<DefaultResult> {
        public SetAvatarItems(List<int> avatarItems, int coinPrice) :
			base("setAvatarItems") { 
            AddField("params", JsonConvert.SerializeObject(new {avatarItems = avatarItems, coinPrice = coinPrice}));
            // Computed before the request, against items owned now. Requesting [1, 2, 5] while
            // owning {1, 2} gives bought [5].
            _boughtItems = avatarItems.Except(Models.user.avatarItems.Keys).ToList();
        }

        private List<int> _boughtItems;

        protected override void OnSuccess(DefaultResult result) {
            // Each event carries the user ID, the item ID and that item's price from the config
            // model.
            _boughtItems.ForEach((int id) => Analytics.CustomEvent("buyAvatarItem", new Dictionary<string, object> {
                { "userID", Models.user.userID },
                { "id", id },
                { "price", Models.con.avatarItems[id].price }
            }));
        }
    }
}
