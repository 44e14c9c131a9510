using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	/// <summary>
	/// Displays one ranking row for either a user or a group. The row is handed to a profile's
	/// Accept and offers one Visit overload per profile kind. The user and group overloads cast the
	/// profile to their ranking subtypes and fill the texts, logo and icons, while the NPC and
	/// admin overloads leave the row as it is.
	/// </summary>
	public class RankingEntry : MonoBehaviour, IProfileView
	{
		public Text _textPosition;
		public Logo _logo;
		public Image _imgPosition;
		public Image _imgRank;
		public Text _textTop;
		public Text _textMiddle;
		public Text _textBottom;
		public Text _textScore;
		public Sprite[] _positionSprites;

		public void SetPosition( int position )
		{
			// Positions 1 to 3 use sprite slots 0 to 2; every other position, including 0 or below
			// (shown as a dash), uses slot 3. For example, position 2 uses slot 1 and position 17
			// uses slot 3.
			_textPosition.text = position <= 0 ? "-" : position.ToString();
			if ( position >= 1 && position <= 3 ) _imgPosition.sprite = _positionSprites[ position - 1 ];
			else _imgPosition.sprite = _positionSprites[ 3 ];
		}

		public void Visit( IUserProfile profile )
		{
			// Expects a GetRanking.UserRankProfile, since the as-cast gives null for any other
			// implementation.
			var rankProfile = profile as GetRanking.UserRankProfile;
			SetPosition( rankProfile.position );
			_textScore.text = rankProfile.score.ToString( "N0" );

			_textTop.text = rankProfile.name;
			_logo.SetData( rankProfile, true );
			_logo.gameObject.SetActive( true );

			_textMiddle.text = Models.i18n.Get( "rank_" + rankProfile.rank );
			_imgRank.gameObject.SetActive( true );
			_imgRank.sprite = Models.con.GetRankSprite( rankProfile.rank );

			// The bottom text is optional in the prefab and is only filled when it is assigned.
			if ( _textBottom ) _textBottom.text = UserHelpers.GroupText( profile );
		}

		public void Visit( INpcProfile profile )
		{
		}

		public void Visit( IGroupProfile profile )
		{
			var group = profile as GetRanking.GroupRankProfile;
			SetPosition( @group.position );
			_textScore.text = group.score.ToString( "N0" );
			_logo.gameObject.SetActive( true );
			// A groupID of 0 takes the branch that hides the logo and shows the ranking.noGroup
			// text in place of the name and founder.
			if ( group.groupID != 0 )
			{
				_logo.SetData( group, true );
				_textTop.text = group.name;
				_textMiddle.text = string.Format( "{0}: {1}", Models.i18n.Get( "founder" ), group.bossName );
			}
			else
			{
				_logo.gameObject.SetActive( false );
				_textTop.text = Models.i18n.Get( "ranking.noGroup" );
				_textMiddle.text = string.Empty;
			}

			// The same row object can be visited by user and group profiles, so the rank icon a
			// user visit turned on is hidden here.
			_imgRank.gameObject.SetActive( false );
			
			if ( _textBottom != null )
			{
				_textBottom.text = string.Format( "{0}: {1}/20", Models.i18n.Get( "groupMembers" ), group.numMembers );
			}
		}

		public void Visit( IAdminProfile profile )
		{
		}
	}
}
