namespace drataVio.core.serverEvent {
    /// <summary>
    /// Server event that announces that the player joined a group to any listeners.
    /// </summary>
    public class GroupJoinedEvent : IServerEvent {
        public string groupText;
        public static event OnGroupJoinedEventDelegate On;
        public delegate void OnGroupJoinedEventDelegate(GroupJoinedEvent e);
        public void Fire() {
            // With no listeners, firing does nothing.
            if (On != null) On.Invoke(this);
        }
    }
}
