/*
 * Searches groups by name through "searchGroups". Each match is a group profile with an added
 * score.
 */
using drataVio.models.profiles;
using System.Collections.Generic;

namespace drataVio.core.actions {
    public sealed class SearchGroup : AbstractUpdate<SearchGroup.Result> {
        public SearchGroup(string searchTerm) :
			base("searchGroups") { 
            AddField("name", searchTerm); 
        }

        public class GroupInfo : GroupProfile {
            public int score;
        }

        public class Result : DefaultResult {
            public List<GroupInfo> groups;
        }
    }
}
