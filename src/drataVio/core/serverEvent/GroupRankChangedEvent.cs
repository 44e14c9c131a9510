namespace drataVio.core.serverEvent {
    /// <summary>
    /// Server event that announces a change of the player's group rank to any listeners.
    /// </summary>
    public class GroupRankChangedEvent : IServerEvent {
        public string changeType;
        public static event OnGroupRankChangedEventDelegate On;
        public delegate void OnGroupRankChangedEventDelegate(GroupRankChangedEvent e);
        public void Fire() {
            // With no listeners, firing does nothing.
            if (On != null) On.Invoke(this);
        }
    }
}
