using drataVio.core.actions;

namespace drataVio.core.serverEvent {
    /// <summary>
    /// Server event that passes the result of an ended group war to any listeners.
    /// </summary>
    public class GroupWarEndEvent : IServerEvent {
        public GetGroupWarInfo.GroupWarInfo groupWar;
        public static event OnGroupWarEndEventDelegate On;
        public delegate void OnGroupWarEndEventDelegate(GroupWarEndEvent e);
        public void Fire() {
            // With no listeners, firing does nothing.
            if (On != null) On.Invoke(this);
        }
    }
}
