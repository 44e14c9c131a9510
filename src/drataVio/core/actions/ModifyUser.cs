/*
 * Sets one named user field to a string value through "modifyUser".
 */
namespace drataVio.core.actions {
    public sealed class ModifyUser : AbstractUpdate<DefaultResult> {
		public ModifyUser (string param, string value) : 
			base("modifyUser") {
			AddField("field", param);
			AddField ("value", value);
		}
	}
}
