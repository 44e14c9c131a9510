/*
 * Sends the field-less "registerForGroupWar" action and expects only the default result.
 */
namespace drataVio.core.actions {
    public sealed class RegisterForGroupWar : AbstractUpdate<DefaultResult> {
        public RegisterForGroupWar() :
			base("registerForGroupWar") { 
        }
    }
}
