namespace drataVio.core.serverEvent {
    /// <summary>
    /// Server event that announces wares lost to a razzia on a transport to any listeners.
    /// </summary>
    public class TransportRazziaEvent : IServerEvent {
        public string wareType;
        public int amount;
        public static event OnTransportRazziaEventDelegate On;
        public delegate void OnTransportRazziaEventDelegate(TransportRazziaEvent e);
        public void Fire() {
            // With no listeners, firing does nothing.
            if (On != null) On.Invoke(this);
        }
    }
}
