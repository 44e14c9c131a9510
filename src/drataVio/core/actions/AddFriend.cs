/*
 * Sends the given profile's userID under addFriend; the response parses as GetUser's result.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions {
    public sealed class AddFriend : AbstractUpdate<GetUser.Result> {
        public AddFriend(IUserProfile user) : base("addFriend") {
            AddField("userID", user.userID);
        }
    }
}
