/*
 * Requests a different duel opponent, parses the result as GetDuelOpponent's, and records an
 * analytics event on success.
 */
using System.Collections.Generic;
using drataVio.models;
using UnityEngine.Analytics;

namespace drataVio.core.actions {
    public class ChangeDuelOpponent : AbstractUpdate<GetDuelOpponent.Result> {
        public ChangeDuelOpponent() : base("changeDuelOpponent") {
        }

        /// <summary>
        /// The logged coins come from the constants' duelChangeCoins, not from the response.
        /// </summary>
        protected override void OnSuccess(GetDuelOpponent.Result result) {
            Analytics.CustomEvent("changeDuelOpponent", new Dictionary<string, object> {
                {"userID", Models.user.userID},
                {"coins", Models.con.game.duelChangeCoins},
            });
        }
    }
}
