/*
 * Client-side model of the logged-in player, which raises change events through ChangeEventSource
 * and can be passed as an IUserProfileable. Plain fields hold server data such as counters,
 * inventories, settings and video tokens. Several profile properties are computed on each read
 * from other shared models: Models.town for buildings, Models.group for group data and Models.con
 * for rank thresholds. Those models must therefore be loaded before the computed getters are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.models.profiles;
using drataVio.models.types;
using drataVio.core;
using Newtonsoft.Json;

namespace drataVio.models {
public sealed class User : ChangeEventSource<User>, IUserProfileable {
        /// <summary>
        /// Length bounds for a user name.
        /// </summary>
        public const int USERNAME_MIN_LENGTH = 3;
        public const int USERNAME_MAX_LENGTH = 32;

        public sealed class XmasEvent {
                public int stars;
                public int starsNeeded;
        }

        /// <summary>
        /// A UserProfile with presence, a status string and an iteration; GetOpenFriendRequests
        /// counts the entries whose status is "pending".
        /// </summary>
        public sealed class Friend : UserProfile {
                public bool online;
                public string status;
                public int iteration;
        }

        /// <summary>
        /// Per-user achievement state. latestAchievements treats a stage above 0 as unlocked and
        /// orders by dtDone.
        /// </summary>
        public sealed class UserAchievement : Achievement {
                public int progress;
                public int offset;
                public int required;
                public DateTime? dtDone;
        }

        public sealed class UserQuest : Quest {
                public int progress;
                public int required;
        }

        public int userID { get; set; }
        public string name { get; set; }
        public string image { get; set; }
        public int rank { get; set; }
        public int rankPoints;
        /// <summary>
        /// Keys of townDecorationInventory whose flag is true, in dictionary enumeration order.
        /// </summary>
        public List<int> townDecorations { get {
                return townDecorationInventory
                        .Where(e => e.Value)
                        .Select(e => e.Key)
                        .ToList();
        }
        set {
                throw new NotImplementedException();
        } }

        /// <summary>
        /// Keys of Models.town.buildings with a level above 0, recomputed on every read.
        /// </summary>
        public List<string> builtBuildings { get {
                return Models.town.buildings
                        .Where(e => e.Value.level > 0)
                        .Select(e => e.Key)
                        .ToList();
        } set {
            throw new NotImplementedException();
        } }

        /// <summary>
        /// Null when hasGroup is false, otherwise the shared Models.group instance.
        /// </summary>
        public IGroupProfile group { get {
                return hasGroup ? Models.group : null;
        } set {
            throw new NotImplementedException();
        } }
        /// <summary>
        /// Finds this user's entry in Models.group.members by userID; gives 0 without a group.
        /// </summary>
        public int groupRank { get {
                return hasGroup ? Models.group.members[userID].groupRank : 0;
        } set {
            throw new NotImplementedException();
        } }
        /// <summary>
        /// These two read Models.group without checking hasGroup; groupImage turns a null image
        /// into an empty string.
        /// </summary>
        public int groupID { get {
            return Models.group.groupID;
        } set {
            throw new NotImplementedException();
        } }
        public string groupImage { get {
            return Models.group.image ?? string.Empty;
        } set {
            throw new NotImplementedException();
        } }

        public int version;
        public string email;
        public int coin;
        public bool showAds;
        public bool hasEmail;
        public bool hasFacebook;
        public string profileText { get; set; }

        public int numUnreadMessages;
        public int numUnreadAchievements;
        public int numUnreadQuests;
        public int numUnreadNews;
        public int numUnreadBattles;

        /// <summary>
        /// Up to five unlocked achievements (stage above 0), newest dtDone first; a null dtDone
        /// sorts lowest, so those come last.
        /// </summary>
        public List<Achievement> latestAchievements { get {
                var unlocked = achievements.Values
                        .Where(x => x.stage > 0)
                        .OrderByDescending(x => x.dtDone)
                        .Take(5);

                var newList = new List<Achievement>();

                foreach (var ach in unlocked) {
                        newList.Add(ach);
                }

                return newList;
        } set {
            throw new NotImplementedException();
        }}

        public string friendStatus { get {
                return "none";
        } set {
            throw new NotImplementedException();
        } }

        public List<Friend> friendList;
        public Dictionary<int, UserAchievement> achievements;
        public Dictionary<int, UserQuest> quests;
        public Dictionary<string, bool> premiumItems;
        public Dictionary<string, DateTime> durationItems;
        public Dictionary<string, bool> skinItems;
        public Dictionary<string, int> boosterItems;
        public Dictionary<string, bool> settings;
        public List<string> videoTokens;

        /// <summary>
        /// Peeks at the first token without removing it; null when the list is null or empty.
        /// </summary>
        public string nextVideoToken {
            get {
                return (videoTokens != null && videoTokens.Count > 0)
                    ? videoTokens[0]
                    : null;
            }
        }

        public Dictionary<int, bool> avatarItems;
        public Dictionary<int, bool> bikeItems;
        public string bike { get; set; }

        public int changeOpponentToken;

        public XmasEvent xmasEvent;
        public int iteration { get; set; }

        public Dictionary<int, bool> townDecorationInventory;

        public bool hasPlayAccount;

        /// <summary>
        /// Membership is derived from Models.group, not stored here: any groupID above 0 counts.
        /// </summary>
        public bool hasGroup {
            get {
                return Models.group.groupID > 0;
            }
        }

        /// <summary>
        /// Returns the first key whose flag is true in dictionary enumeration order, or "default"
        /// when none is set.
        /// </summary>
        public string currentSkin {
            get {
                foreach (var pair in skinItems) {
                    if (pair.Value) {
                        return pair.Key;
                    }
                }

                return "default";
            }
        }

        public User() {
        }

        /// <summary>
        /// Percent progress from the highest threshold reached in Models.con.ranks toward the next
        /// one, assuming the list is ascending. With ranks [0, 100, 250] and 175 points, index 2
        /// fails (175 &lt; 250) and index 1 matches, giving floor(75 / 150 * 100) = 50. At or past
        /// the last threshold the result is 100.
        /// </summary>
        public int rankProgress {
            get {
                if (rankPoints == 0) {
                    return 0;
                }

                var rankPointsList = Models.con.ranks;
                for (int ndx = rankPointsList.Count-1; ndx >= 0; --ndx) {
                    if (rankPoints >= rankPointsList[ndx]) {
                        if (ndx + 1 >= rankPointsList.Count) {
                            return 100;
                        }
                        return (int) Math.Floor((rankPoints - rankPointsList[ndx]) / (double) (rankPointsList[ndx+1] - rankPointsList[ndx]) * 100);
                    }
                }
                
                // Below every threshold none of the first rank is reached.
                return 0;
            }
        }

        /// <summary>
        /// Counts friends whose status is exactly "pending"; an empty list gives 0.
        /// </summary>
        public int GetOpenFriendRequests() {
            return friendList.Sum(f => f.status == "pending" ? 1 : 0);
        }

        /// <summary>
        /// The cast picks the IUserProfile overload of Visit, so views handle the player like any
        /// other user profile.
        /// </summary>
        public void Accept(IProfileView view) {
            view.Visit((IUserProfile) this);
        }

        /// <summary>
        /// Joining and creating a group need the same thing: the town's "church" building at a
        /// level above 0.
        /// </summary>
        public bool CanJoinGroup() {
            return Models.town.buildings["church"].level > 0;
        }
        public bool CanCreateGroup() {
            return Models.town.buildings["church"].level > 0;
        }
}
}
