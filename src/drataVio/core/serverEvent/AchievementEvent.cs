/*
 * Carries one server-sent achievement. Fire passes the event to the static On subscribers, which
 * every instance shares, and does nothing when none are attached.
 */
using drataVio.models.types;

namespace drataVio.core.serverEvent {
    public class AchievementEvent : IServerEvent {
        public Achievement achievement;
        public static event OnAchievementEventDelegate On;
        public delegate void OnAchievementEventDelegate(AchievementEvent e);
        public void Fire() {
            if (On != null) On.Invoke(this);
        }
    }
}
