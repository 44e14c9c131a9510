/*
 * Searches users by name through "searchUsers" and reads the matches as a list of user profiles.
 */
using drataVio.models.profiles;
using System.Collections.Generic;

namespace drataVio.core.actions {
    public sealed class SearchUsers : AbstractUpdate<SearchUsers.Result> {
        public SearchUsers(string searchTerm) :
			base("searchUsers") { 
            AddField("name", searchTerm);
        }

        public class Result : DefaultResult {
            public List<UserProfileable> users;
        }
    }
}
