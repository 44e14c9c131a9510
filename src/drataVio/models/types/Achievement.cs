/*
 * Achievement state as id and stage; its definition is looked up in Models.con.achievements by
 * acvID, from an instance or from a given id.
 */
namespace drataVio.models.types
{
public class Achievement
{
        public int acvID;
        public int stage;

        public Achievement () {}
        public Constants.Achievement GetCon() {
            return Models.con.achievements[acvID];
        }
        public static Constants.Achievement GetAcvCon(int acvID) {
            return Models.con.achievements[acvID];
        }
}
}
