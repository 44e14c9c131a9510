using System.Collections.Generic;

namespace drataVio.models.profiles
{
        /// <summary>
        /// Anything shown with a name and a logo: a user, group, NPC or admin.
        /// </summary>
        public interface IProfile
        {
                string name { get; set; }
                string image { get; set; }
                void Accept(IProfileView view);
        }

        public interface IUserProfile : IProfile
        {
                int userID { get; set; }
                int rank { get; set; }
                IGroupProfile group { get; set; }
        }

        /// <summary>
        /// A user profile with the details of the profile window.
        /// </summary>
        public interface IUserProfileable : IUserProfile
        {
                string profileText { get; set; }
                List<int> townDecorations { get; set; }
                List<string> builtBuildings { get; set; }
                string bike { get; set; }
        }

        public interface IGroupProfile : IProfile
        {
                int groupID { get; set; }
                string tag { get; set; }
        }

        /// <summary>
        /// A group profile with the details of the group window.
        /// </summary>
        public interface IGroupProfileable : IGroupProfile
        {
                int numMembers { get; }
                int rankPoints { get; }
                Dictionary<int, Group.Member> members { get; }
                string profileText { get; }
                bool searching { get; }
                bool applying { get; }
                List<types.Achievement> achievements { get; }
        }

        public interface INpcProfile : IProfile
        {
        }

        public interface IAdminProfile : IProfile
        {
        }

        public interface IProfileView
        {
                void Visit(IUserProfile profile);
                void Visit(INpcProfile profile);
                void Visit(IGroupProfile profile);
                void Visit(IAdminProfile profile);
        }
}
