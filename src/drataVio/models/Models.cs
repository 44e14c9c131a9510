using drataVio.models.manager;

namespace drataVio.models {
/// <summary>
/// The current models as last stored through ChangeEventSource&lt;T&gt;.SetData; null until loaded.
/// </summary>
public static class Models {
        private static NextModelManager _nextModelManager;

        public static Localization i18n { get { return ChangeEventSource<Localization>.current; } }
        public static Constants con { get { return ChangeEventSource<Constants>.current; } }
        public static All all { get { return ChangeEventSource<All>.current; } }
        public static User user { get { return ChangeEventSource<User>.current; } }
        public static Town town { get { return ChangeEventSource<Town>.current; } }
        public static Map map { get { return ChangeEventSource<Map>.current; } }
        public static Group group { get { return ChangeEventSource<Group>.current; } }
        public static Wares wares { get { return ChangeEventSource<Wares>.current; } }

        /// <summary>
        /// Starts the tracking of unit production once per process.
        /// </summary>
        public static void InitManager() {
                if (_nextModelManager == null) _nextModelManager = new NextModelManager();
        }
}
}
