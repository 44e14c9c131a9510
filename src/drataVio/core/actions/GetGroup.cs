/*
 * Sends "getGroup" with the requested group ID and reads the reply's group field as a group
 * profile.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions {
    public sealed class GetGroup : AbstractUpdate<GetGroup.Result> {
        public GetGroup(int groupID)
            : base("getGroup") {
            AddField("groupID", groupID);
        }

        public class Result : DefaultResult {
            public prefabs.GroupProfileModel group;
        }
    }
}
