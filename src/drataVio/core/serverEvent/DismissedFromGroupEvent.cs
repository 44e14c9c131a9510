namespace drataVio.core.serverEvent {
    /// <summary>
    /// Server event that announces that the player was dismissed from a group to any listeners.
    /// </summary>
    public class DismissedFromGroupEvent : IServerEvent {
        public string groupText;
        public static event OnDismissedFromGroupEventDelegate On;
        public delegate void OnDismissedFromGroupEventDelegate(DismissedFromGroupEvent e);
        public void Fire() {
            // With no listeners, firing does nothing.
            if (On != null) On.Invoke(this);
        }
    }
}
