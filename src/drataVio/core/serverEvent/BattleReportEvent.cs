/*
 * Carries battle info as a server event. Fire passes the event to the static On subscribers, which
 * all instances share, and does nothing when none are attached.
 */
using drataVio.core.actions;

namespace drataVio.core.serverEvent {
    public class BattleReportEvent : IServerEvent {
        public GetBattleInfo.Result battle;
        public static event OnBattleReportEventDelegate On;
        public delegate void OnBattleReportEventDelegate(BattleReportEvent e);
        public void Fire() {
            if (On != null) On.Invoke(this);
        }
    }
}
