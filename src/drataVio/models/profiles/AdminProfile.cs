/*
 * Fixed profile for administrators. Its name comes from the i18n key "admin", its image is a
 * constant, its setters discard the value, and Accept dispatches to the admin Visit.
 */
namespace drataVio.models.profiles
{
        public class AdminProfile : IAdminProfile
        {
                public AdminProfile () {}
                public void Accept(IProfileView view) {
                        view.Visit(this);
                }

                public string name { get {
                        return Models.i18n.Get("admin");
                } set {

                } }
                public string image { get {
                        return "1.1.1";
                } set {

                } }
        }
}
