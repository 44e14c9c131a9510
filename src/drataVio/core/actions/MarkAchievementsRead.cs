/*
 * Sends the field-less "markAchievementsRead" action and expects only the default result.
 */
namespace drataVio.core.actions {
    class MarkAchievementsRead : AbstractUpdate<DefaultResult> {
        public MarkAchievementsRead() :
            base("markAchievementsRead") {
        }
    }
}
