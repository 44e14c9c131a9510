/*
 * Sends a PIN under the action addDeviceWithPin.
 */
namespace drataVio.core.actions{
    public class AddDeviceWithPin : AbstractUpdate<DefaultResult> {
        public AddDeviceWithPin(string pin) : base("addDeviceWithPin") {
            AddField("pin", pin);
        }
    }
}
