/*
 * GroupProfile holds plain group data and dispatches itself to the group overload of a profile
 * visitor. GroupHelpers adds extension methods that compare a group with the player's own group in
 * Models.group and Models.user. They also check boss and edit rights, format tag and name, and
 * fetch a logo texture. DisplayProfile opens the player's own group in the group.view window. Any
 * other group is first fetched with GetGroup and shown on the group.list page once the request
 * succeeds.
 */
using System.Linq;

using drataVio.core;
using drataVio.core.actions;
using prefabs;

using Newtonsoft.Json;

namespace drataVio.models.profiles {
public class GroupProfile : IGroupProfile
{
        public GroupProfile () {}

        public string name { get; set; }
        public string image { get; set; }
        public void Accept(IProfileView view) {
                view.Visit(this);
        }

        public int groupID {
                get; set;
        }
        public string tag {
                get; set;
        }
        public string bossName {
                get;
                set;
        }
        public int numMembers {
                get;
                set;
        }
}

public static class GroupHelpers {
        /// <summary>
        /// False whenever the player has no group, even if the ids would match.
        /// </summary>
        public static bool IsMyGroup(this IGroupProfile group) {
                return Models.user.hasGroup ? group.groupID == Models.group.groupID : false;
        }

        /// <summary>
        /// True only for the player's own group when the player's id equals the boss id from
        /// GetBossID.
        /// </summary>
        public static bool IsBoss(this IGroupProfile group) {
                return IsMyGroup(group) && GetBossID(Models.group) == Models.user.userID;
        }

        /// <summary>
        /// Tag "ABC" with name "Foo" gives "[ABC] Foo"; an empty tag still leaves the separating
        /// space, giving " Foo".
        /// </summary>
        public static string GroupText(this IGroupProfile group) {
                string tag = string.IsNullOrEmpty(group.tag) ? string.Empty : string.Format("[{0}]", group.tag);
                return string.Format("{0} {1}", tag, group.name);
        }

        public static void DisplayProfile(this IGroupProfile group) {
                DisplayProfile(group.groupID);
        }

        /// <summary>
        /// SimpleLogo looks the logo up by the group's image string and hands the texture to the
        /// delegate.
        /// </summary>
        public static void GetGroupPatchTexture2D(this IGroupProfile group, SimpleLogo.TextureDelegate texture2DDeletegate) {
                SimpleLogo.GetGroupLogoAsTexture2D(group.image, texture2DDeletegate);
        }

        /// <summary>
        /// True only for the player's own group, and only if the player's member entry has boss or
        /// vice set.
        /// </summary>
        public static bool CanEditGroup(this IGroupProfile group) {
                if (!IsMyGroup(group)) {
                        return false;
                }

                foreach (Group.Member member in Models.group.members.Values) {
                        if (member.userID == Models.user.userID) {
                                if (member.boss || member.vice) {
                                        return true;
                                }
                        }
                }

                return false;
        }

        /// <summary>
        /// Takes the first member flagged boss; First throws InvalidOperationException when no
        /// member is.
        /// </summary>
        public static int GetBossID(this IGroupProfileable group) {
                return group.members.Values.First(v => v.boss).userID;
        }

        /// <summary>
        /// Ids at or below 0 do nothing.
        /// </summary>
        public static void DisplayProfile(int groupID) {
                if (groupID > 0) {
                    if (Models.user.hasGroup && Models.group.groupID == groupID) {
                        Window.Show("group.view");
                        return;
                    }

                    AbstractUpdate<GetGroup.Result>.OnSuccessDelegate callback = delegate(GetGroup.Result result) {
                                        Window.Show<GroupListPage>(
                                            "group.list",
                                            delegate(GroupListPage wc) {
                                                wc.SetGroup(result.group);
                                            }
                                        );
                                    };

                    new GetGroup(groupID).Run(callback);
                }
        }
}
}
