/*
 * Requests a new opponent for a sector, and logs an analytics event on success.
 */
using System.Collections.Generic;
using drataVio.models;
using UnityEngine.Analytics;

namespace drataVio.core.actions {
    public sealed class ChangeOpponent : AbstractUpdate<DefaultResult> {
        public ChangeOpponent(int sectorID) : base("changeOpponent") {
            AddField("sectorID", sectorID);
        }

        /// <summary>
        /// The logged coins are the constants' sectorChangeCoins, read after the models update.
        /// </summary>
        protected override void OnSuccess(DefaultResult result) {
            Analytics.CustomEvent("changeOpponent", new Dictionary<string, object> {
                {"userID", Models.user.userID},
                {"coins", Models.con.game.sectorChangeCoins},
            });
        }
    }
}
