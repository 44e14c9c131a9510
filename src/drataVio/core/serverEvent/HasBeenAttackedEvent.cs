namespace drataVio.core.serverEvent {
    /// <summary>
    /// Server event that announces that the player has been attacked to any listeners.
    /// </summary>
    public class HasBeenAttackedEvent : IServerEvent {
        public static event OnHasBeenAttackedEventDelegate On;
        public delegate void OnHasBeenAttackedEventDelegate(HasBeenAttackedEvent e);
        public void Fire() {
            // With no listeners, firing does nothing.
            if (On != null) On.Invoke(this);
        }
    }
}
