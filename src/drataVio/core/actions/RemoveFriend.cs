/*
 * Removes a friend by the profile's user ID; the reply is read like GetUser's, as a user profile.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions {
    public sealed class RemoveFriend : AbstractUpdate<GetUser.Result> {
		public RemoveFriend (IUserProfile user) : 
			base("removeFriend") {
			AddField ("userID", user.userID);
		}
	}
}
