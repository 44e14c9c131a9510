namespace drataVio.core.serverEvent {
    /// <summary>
    /// Server event that announces a cleared map sector to any listeners.
    /// </summary>
    public class ClearMapEvent : IServerEvent {
        public static event OnClearMapEventDelegate On;
        public delegate void OnClearMapEventDelegate(ClearMapEvent e);
        public void Fire() {
            // With no listeners, firing does nothing.
            if (On != null) On.Invoke(this);
        }
    }
}
