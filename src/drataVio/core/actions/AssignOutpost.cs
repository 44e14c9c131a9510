/*
 * Sends a ware type and an outpost ID under the action assignOutpost.
 */
using drataVio.models;

namespace drataVio.core.actions {
    public sealed class AssignOutpost : AbstractUpdate<DefaultResult> {
        public AssignOutpost(string wareType, int outpostID) : base("assignOutpost") {
            AddField("wareType", wareType);
            AddField("outpostID", outpostID);
        }
    }
}
