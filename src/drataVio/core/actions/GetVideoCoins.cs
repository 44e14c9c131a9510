/*
 * Claims a coin reward through "getVideoCoins" with the given video token.
 */
using System.Collections.Generic;

namespace drataVio.core.actions {
    public class GetVideoCoins : AbstractUpdate<DefaultResult> {
        public GetVideoCoins(string videoToken) :
            base("getVideoCoins") {
            AddField("videoToken", videoToken);
        }

        /// <summary>
        /// Runs only after the server accepts the token, and records a "rewardedVideoAds" analytics
        /// event tagged with the current user's ID.
        /// </summary>
        protected override void OnSuccess(DefaultResult result) {
            UnityEngine.Analytics.Analytics.CustomEvent("rewardedVideoAds", new Dictionary<string, object> {
                { "userID", models.Models.user.userID }}
            );
        }
    }
}
