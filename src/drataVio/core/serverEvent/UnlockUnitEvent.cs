namespace drataVio.core.serverEvent {
    /// <summary>
    /// Server event that announces a newly unlocked unit type to any listeners.
    /// </summary>
    public class UnlockUnitEvent : IServerEvent {
        public string unitType;
        public static event OnUnlockUnitEventDelegate On;
        public delegate void OnUnlockUnitEventDelegate(UnlockUnitEvent e);
        public void Fire() {
            // With no listeners, firing does nothing.
            if (On != null) On.Invoke(this);
        }
    }
}
