namespace drataVio.core.serverEvent {
    /// <summary>
    /// Server event that announces collected christmas stars to any listeners.
    /// </summary>
    public class XmasStarEvent : IServerEvent {
        public int stars;
        public int needed;
        public static event OnXmasStarEventDelegate On;
        public delegate void OnXmasStarEventDelegate(XmasStarEvent e);
        public void Fire() {
            // With no listeners, firing does nothing.
            if (On != null) On.Invoke(this);
        }
    }
}
