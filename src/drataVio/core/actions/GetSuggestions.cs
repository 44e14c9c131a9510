/*
 * Asks "getSuggestions" for profiles whose name matches a search term while leaving out
 * participants already chosen. The excluded recipients are split by type and sent as one JSON
 * field.
 */
using Newtonsoft.Json;
using drataVio.models.profiles;
using System.Collections.Generic;
using System.Linq;
using drataVio.models.messaging;

namespace drataVio.core.actions {
    public sealed class GetSuggestions : AbstractUpdate<GetSuggestions.Result> {
        /// <summary>
        /// Serializes as an object with "user" and "group" integer arrays.
        /// </summary>
        private class Exclude {
            public int[] user;
            public int[] group;

            public Exclude(List<int> userList, List<int> groupList) {
                user = userList.ToArray();
                group = groupList.ToArray();
            }
        }
		public GetSuggestions(string searchTerm, IEnumerable<Recipient> excludedParticipants) :
			base("getSuggestions") {

            List<int> userList = new List<int>();
            List<int> groupList = new List<int>();
            foreach (var p in excludedParticipants) {
                // Any type other than "user" counts as a group. For example, recipients (3,
                // "user") and (7, "group") give user [3] and group [7].
                if (p.type == "user") {
                    userList.Add(p.id);
                } else {
                    groupList.Add(p.id);
                }
            }

            var excluded = new Exclude(userList, groupList);
            AddField("name", searchTerm);
			// The exclusion lists travel as a JSON string inside a single form field.
			AddField("excluded", JsonConvert.SerializeObject(excluded));
		}
        
		public class Result : DefaultResult {
			public List<IProfile> suggestions;
		}
	}
}
