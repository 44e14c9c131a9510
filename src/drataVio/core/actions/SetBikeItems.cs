/*
 * Saves the bike item selection with its coin price through "setBikeItems". On success it records
 * an analytics event per newly bought item.
 */
using System.Collections.Generic;
using drataVio.models;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.Analytics;

namespace drataVio.core.actions {
	public sealed class SetBikeItems : AbstractUpdate<DefaultResult> {
		public SetBikeItems(List<int> bikeItems, int coinPrice) :
			base("setBikeItems") {
            AddField ("params", JsonConvert.SerializeObject(new { bikeItems = bikeItems, coinPrice = coinPrice }));
            // Diffed against owned bike items at construction. Requesting [3, 4] while owning {3}
            // records only 4.
            _boughtItems = bikeItems.Except(Models.user.bikeItems.Keys).ToList();
		}

        private List<int> _boughtItems;

        protected override void OnSuccess(DefaultResult result) {
            // Each event carries the user ID, the item ID and its configured price.
            _boughtItems.ForEach((int id) => Analytics.CustomEvent("buyBikeItem", new Dictionary<string, object> {
                { "userID", Models.user.userID },
                { "id", id },
                { "price", Models.con.bikeItems[id].price }
            }));
        }
    }
}
