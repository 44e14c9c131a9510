/*
 * Finishes a queued town entry early and logs its class, type and completion price.
 */
using System.Collections.Generic;
using drataVio.models;
using UnityEngine.Analytics;

namespace drataVio.core.actions {
    public sealed class FinishNext : AbstractUpdate<DefaultResult> {
        private readonly Town.NextEntry _next;

        public FinishNext(int nextID) : base("finishNext") {
            // Throws KeyNotFoundException if nextID is missing from the queue. The entry is
            // captured before sending, so OnSuccess does not depend on it still being in
            // Models.town.next.
            _next = Models.town.next[nextID];
            AddField("nextID", nextID.ToString());
        }

        protected override void OnSuccess(DefaultResult result) {
            Analytics.CustomEvent("finishNext", new Dictionary<string, object> {
                {"userID", Models.user.userID},
                {"class", _next.clazz},
                {"type", _next.type},
                {"price", _next.GetCompletionCoins()},
            });
        }
    }
}
