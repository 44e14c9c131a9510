/*
 * Extension methods on IUserProfile that compare a user with the logged-in player in Models.user,
 * look up the rank icon in Models.con and the rank text in Models.i18n, and open the profile
 * window. DisplayProfile shows the player's own model directly. Any other user is first fetched
 * with GetUser, and the fullscreen profile pages open once the request succeeds.
 */
using UnityEngine;

using drataVio.models.profiles;

using drataVio.core;
using drataVio.core.actions;

using prefabs;
using prefabs.profile;

namespace drataVio.models.profiles {
public static class UserHelpers {
        public static bool IsMyUser(this IUserProfile user) {
                return user.userID == Models.user.userID;
        }

        public static Sprite RankIcon(this IUserProfile user) {
                return Models.con.GetRankSprite(user.rank);
        }

        /// <summary>
        /// Rank 3 looks up the key "rank_3".
        /// </summary>
        public static string RankText(this IUserProfile user) {
                return Models.i18n.Get(string.Format("rank_{0}", user.rank));
        }

        /// <summary>
        /// A null group shows the "profile.noGroup" text, otherwise the group helper's tag-and-name
        /// format.
        /// </summary>
        public static string GroupText(this IUserProfile user) {
                return (user.group == null) ? Models.i18n.Get("profile.noGroup") : GroupHelpers.GroupText(user.group);
        }

        public static void DisplayProfile(this IUserProfile user) {
                DisplayProfile(user.userID);
        }

        /// <summary>
        /// Ids at or below 0 do nothing.
        /// </summary>
        public static void DisplayProfile(int userID) {
                if (userID > 0) {
                        if (Models.user.userID == userID) {
                                ShowProfileWindow(Models.user);
                        } else {
                                AbstractUpdate<GetUser.Result>.OnSuccessDelegate callback = delegate(GetUser.Result result) {
                                        ShowProfileWindow(result.user);
                                };

                                new GetUser(userID).Run(callback);
                        }
                }
        }

        public static void ShowProfileWindow(IUserProfileable user) {
                scene.ui.UiController.overlay.fullscreenWindow.Show<ProfilePagesController>(
                            "profile",
                            delegate(ProfilePagesController fw) {
                                fw.ShowProfile(user);
                            }
                );
        }
}
}
