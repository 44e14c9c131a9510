/*
 * Sends a name, a tag and profile text under the action createGroup.
 */
namespace drataVio.core.actions {
    public sealed class CreateGroup : AbstractUpdate<DefaultResult> {
        public CreateGroup(string name, string tag, string profileText) : base("createGroup") {
            AddField("name", name);
            AddField("tag", tag);
            AddField("profileText", profileText);
        }
    }
}
