/*
 * Loads one user's profile by ID through "getUser" and reads it from the user field.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions {
    public sealed class GetUser : AbstractUpdate<GetUser.Result> {
        public GetUser(int userID)
            : base("getUser") {
            AddField("userID", userID);
        }

        public class Result : DefaultResult {
            public IUserProfileable user;
        }
    }
}
