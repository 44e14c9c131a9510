/*
 * Requests a ranking of a chosen kind through "getRanking", optionally for a month index and with
 * the player's surrounding range. Ranking and player entries arrive as IProfile. The base receives
 * additional mappings that pair the names "userRank" and "groupRank" with the nested rank profile
 * classes, which add position and score. RankingType is a closed set of named instances, and its
 * string form is both the request value and the key for parsing back.
 */
using drataVio.models.profiles;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace drataVio.core.actions {

    public sealed class GetRanking : AbstractUpdate<GetRanking.Result> {

        public GetRanking(RankingType type, int yearMonthIndex=0, bool showPlayerRange=false) :
			base("getRanking", additionalMappings: ADDITIONAL_MAPPINGS) {
			// Sends the string key, for example GROUP_HOF sends "groupHof".
			AddField("type", type.ToString());
            AddField("yearMonthIndex", yearMonthIndex);
            // The flag travels as 1 or 0 rather than as a boolean.
            AddField("showPlayerRange", showPlayerRange?1:0);
        }
        
        /// <summary>
        /// Static initializers run before any instance constructor, so this map is already set when
        /// the constructor passes it to the base.
        /// </summary>
        private static readonly Dictionary<string, Type> ADDITIONAL_MAPPINGS = new Dictionary<string, Type>() { 
            { "userRank", typeof(UserRankProfile) }, 
            { "groupRank", typeof(GroupRankProfile) }
        };

        /// <summary>
        /// The private constructor means only the six static instances exist, so reference
        /// comparison between RankingType values works. Only HOF and GROUP_HOF report IsHof as
        /// true.
        /// </summary>
        public sealed class RankingType {
            
            public static readonly RankingType BATTLE = new RankingType("battle", isHof: false);
            public static readonly RankingType HOF = new RankingType("hof", isHof: true);
            public static readonly RankingType LIBERATION = new RankingType("liberation", isHof: false);
            public static readonly RankingType TOWN = new RankingType("town", isHof: false);
            public static readonly RankingType GROUP = new RankingType("group", isHof: false);
            public static readonly RankingType GROUP_HOF = new RankingType("groupHof", isHof: true);

            public bool IsHof() {
                return _isHof;
            }

            public override string ToString() {
                return _type;
            }

            /// <summary>
            /// Reverses ToString. Any other string, including null, matches no case and throws
            /// ArgumentException.
            /// </summary>
            public static RankingType FromString(string type) {
                switch (type) {
                    case "battle": return BATTLE;
                    case "hof": return HOF;
                    case "liberation": return LIBERATION;
                    case "town": return TOWN;
                    case "group": return GROUP;
                    case "groupHof": return GROUP_HOF;
                }
                throw new ArgumentException("type = " + type);
            }

            private RankingType(string type, bool isHof = false) {
                _type = type;
                _isHof = isHof;
            }

            private readonly string _type;
            private readonly bool _isHof;
        }

        public sealed class GroupRankProfile : GroupProfile {
            public int position;
            public int score;
        }

        public sealed class UserRankProfile : UserProfile {
            public int position;
            public int score;
        }

        public sealed class Result : DefaultResult {
            public string type;
            public List<IProfile> ranking;
            public IProfile player;
            public int yearMonthIndex;
            public List<string> yearMonth;
            public bool showPlayerRange;
        }
    }
}
