using System.Collections.Generic;
using drataVio.models.profiles;
using drataVio.models.types;

namespace drataVio.models {
/// <summary>
/// The player's own group ("group"); groupID 0 or below means the player has none.
/// </summary>
public sealed class Group : ChangeEventSource<Group>, IGroupProfileable {
        public const int MAX_MEMBERS = 20;
        public const int NAME_MIN_LENGTH = 3;
        public const int NAME_MAX_LENGTH = 32;
        public const int TAG_MIN_LENGTH = 2;
        public const int TAG_MAX_LENGTH = 5;

        public enum Rights {
                EDIT_MEMBER
        }

        public sealed class GroupWar {
                public const int MIN_SECTOR_ID = 600;
                public const int MAX_SECTOR_ID = 699;
        }

        public sealed class Member : UserProfile {
                public bool online;
                public bool boss;
                public bool vice;
        }

        public sealed class Applicant : UserProfile {
                public string message;
        }

        public int version;
        public string name { get; set; }
        public string image { get; set; }
        public int groupID { get; set; }
        public string tag { get; set; }
        public int rankPoints { get; set; }
        public string profileText { get; set; }
        public bool searching { get; set; }
        public bool applying { get; set; }
        public List<Achievement> achievements { get; set; }
        /// <summary>
        /// Keyed by userID.
        /// </summary>
        public Dictionary<int, Member> members { get; set; }
        public List<Applicant> applicants;
        public int numUnreadMessages;
        /// <summary>
        /// The running group war; null while none runs.
        /// </summary>
        public GroupWar groupWar;
        /// <summary>
        /// The group war the group is registered for; null when not registered.
        /// </summary>
        public GroupWar groupWarRegistration;

        public int numMembers { get { return members.Count; } }

        public void Accept(IProfileView view) {
                view.Visit(this);
        }

        /// <summary>
        /// Whether the player may do this in the group: editing members takes the boss or a vice.
        /// </summary>
        public bool HasUserRight(Rights right) {
                Member me;
                return members.TryGetValue(Models.user.userID, out me) && (me.boss || me.vice);
        }
}
}
