using drataVio.models;

namespace drataVio.core.serverEvent {
    /// <summary>
    /// Server event that announces quest progress to any listeners.
    /// </summary>
    public class QuestEvent : IServerEvent {
        public User.UserQuest quest;
        public static event OnQuestEventDelegate On;
        public delegate void OnQuestEventDelegate(QuestEvent e);
        public void Fire() {
            // With no listeners, firing does nothing.
            if (On != null) On.Invoke(this);
        }
    }
}
