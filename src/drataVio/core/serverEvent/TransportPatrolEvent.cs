namespace drataVio.core.serverEvent {
    /// <summary>
    /// Server event that announces wares lost to a patrol on a transport to any listeners.
    /// </summary>
    public class TransportPatrolEvent : IServerEvent {
        public string wareType;
        public int amount;
        public static event OnTransportPatrolEventDelegate On;
        public delegate void OnTransportPatrolEventDelegate(TransportPatrolEvent e);
        public void Fire() {
            // With no listeners, firing does nothing.
            if (On != null) On.Invoke(this);
        }
    }
}
