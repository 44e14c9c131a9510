/*
 * Fills the full-screen user profile window from one IUserProfileable, setting its logo, name,
 * rank label and profile text.
 */
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine.UI;

namespace prefabs.profile
{
	/// <summary>
	/// Full-screen profile of a user ("profile").
	/// </summary>
	public class ProfilePagesController : FullscreenWindow
	{
		public Logo logo;
		public Text userName;
		public Text rank;
		public Text profileText;

		public void ShowProfile(IUserProfileable user)
		{
			logo.SetData(user, false);
			userName.text = user.name;
			// The rank is looked up as a localization key built from its number, e.g. rank 3 reads
			// "rank_3".
			rank.text = Models.i18n.Get("rank_" + user.rank);
			profileText.text = user.profileText;
		}
	}
}
