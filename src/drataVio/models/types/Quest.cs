/*
 * Quest state as id and level, with a lookup of its definition in Models.con.quests.
 */
namespace drataVio.models.types
{
        public class Quest
        {
                public int questID;
                public int level;

        public Quest () {}
        public Constants.Quest GetCon() {
            return Models.con.quests[questID];
        }
}
}
