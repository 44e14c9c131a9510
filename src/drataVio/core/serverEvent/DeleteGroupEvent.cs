namespace drataVio.core.serverEvent {
    /// <summary>
    /// Server event that announces that the player's group was deleted to any listeners.
    /// </summary>
    public class DeleteGroupEvent : IServerEvent {
        public string groupText;
        public static event OnDeleteGroupEventDelegate On;
        public delegate void OnDeleteGroupEventDelegate(DeleteGroupEvent e);
        public void Fire() {
            // With no listeners, firing does nothing.
            if (On != null) On.Invoke(this);
        }
    }
}
