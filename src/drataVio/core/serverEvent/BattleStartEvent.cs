using drataVio.models;

namespace drataVio.core.serverEvent {
    /// <summary>
    /// Server event that announces a battle against the player that has started to any listeners.
    /// </summary>
    public class BattleStartEvent : IServerEvent {
        public Map.ActiveBattle battleStart;
        public static event OnBattleStartEventDelegate On;
        public delegate void OnBattleStartEventDelegate(BattleStartEvent e);
        public void Fire() {
            // With no listeners, firing does nothing.
            if (On != null) On.Invoke(this);
        }
    }
}
