/*
 * Marks one named tutorial step as read through "setTutorialStepRead".
 */
namespace drataVio.core.actions {
	public sealed class SetTutorialStepRead : AbstractUpdate<DefaultResult> {
		public SetTutorialStepRead (string name) : 
			base("setTutorialStepRead") { 
            AddField("name", name);
		}
    }
}
