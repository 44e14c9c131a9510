/*
 * Fixed profile for non-player characters. Its name comes from the i18n key "npc", its image is a
 * constant and name and image setters discard the value. Only faction is stored, and Accept
 * dispatches to the NPC Visit.
 */
namespace drataVio.models.profiles
{
        public class NpcProfile : IProfile, INpcProfile
        {
                public NpcProfile () {}
                public void Accept(IProfileView view) {
                        view.Visit(this);
                }

                public string name { get {
                        return Models.i18n.Get("npc");
                } set {

                } }
                public string image { get {
                        return "1.1.1";
                } set {

                } }
                public string faction { get; set; }
        }
}
