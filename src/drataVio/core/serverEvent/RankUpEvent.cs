namespace drataVio.core.serverEvent {
    /// <summary>
    /// Server event that announces the player's new rank to any listeners.
    /// </summary>
    public class RankUpEvent : IServerEvent {
        public int newRank;
        public static event OnRankUpEventDelegate On;
        public delegate void OnRankUpEventDelegate(RankUpEvent e);
        public void Fire() {
            // With no listeners, firing does nothing.
            if (On != null) On.Invoke(this);
        }
    }
}
