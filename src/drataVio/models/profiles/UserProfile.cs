using System.Collections.Generic;

namespace drataVio.models.profiles
{
/// <summary>
/// Basic player profile as shown on lists and messages.
/// </summary>
public class UserProfile : IUserProfile
{
        public UserProfile () {}

        public string name { get; set; }
        public string image { get; set; }
        public void Accept(IProfileView view) {
                view.Visit(this);
        }

        public int userID { get; set; }
        public int rank { get; set; }

        public IGroupProfile group { get; set; }
        public int groupRank { get; set; }

        public string bike { get; set; }
}

/**
 * A userprofilable is a user profile, which can be additionaly augmented with more information, if a user
 * is clicked to get a more detailed view
 */
public class UserProfileable : UserProfile, IUserProfileable {
        public string profileText { get; set; }
        public List<types.Achievement> latestAchievements { get; set; }
        public string friendStatus { get; set; }
        public int iteration { get; set; }
        public List<int> townDecorations { get; set; }
        public List<string> builtBuildings { get; set; }
        /// <summary>
        /// Explicitly maps the interface's bike onto the inherited property.
        /// </summary>
        string IUserProfileable.bike { get {return bike; } set {bike = value; } }
}
}
