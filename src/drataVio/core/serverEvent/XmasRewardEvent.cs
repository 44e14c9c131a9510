using Newtonsoft.Json;

namespace drataVio.core.serverEvent {
    /// <summary>
    /// Server event that announces a christmas reward to any listeners.
    /// </summary>
    public class XmasRewardEvent : IServerEvent {
        [JsonProperty("class")]
        public string clazz;
        public string type;
        public int num;
        public static event OnXmasRewardEventDelegate On;
        public delegate void OnXmasRewardEventDelegate(XmasRewardEvent e);
        public void Fire() {
            // With no listeners, firing does nothing.
            if (On != null) On.Invoke(this);
        }
    }
}
