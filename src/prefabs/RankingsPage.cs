/*
 * Tab page that loads one ranking table and shows it in the scroller together with the player's
 * own entry. When the UI controller signals initialization, it sets the type from rankingType and
 * loads. Refresh shows a loading hint and runs GetRanking with the type, the selected month and
 * the range flag. SetData then fills the month dropdown when IsHof is true, along with the player
 * row and the scroller.
 */
using System.Collections.Generic;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.ui;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace prefabs
{
	public class RankingsPage : TabPage
	{
		public GameObject _scrollArea;
		public string rankingType;
		public RankingScroller rankingScroller;
		public GameObject loadingHint;
		public Dropdown _hofMonth;
		public RankingEntry _myRank;
		public GameObject highlighter;
		private GetRanking.RankingType _type;
		private bool _myRange;

		public override string GetTitle()
		{
			return Models.i18n.Get("ranking."+rankingType);
		}

		void OnEnable()
		{
			// The type and range flag are reset only when InitializedEvent fires, not by enabling
			// alone.
			UiController.InitializedEvent += () => {
				SetRankingType(GetRanking.RankingType.FromString(rankingType));
				_myRange = false;
				
				Refresh();
			};
		}
		
		public void Refresh()
		{
			rankingScroller.gameObject.SetActive(false);
			loadingHint.SetActive(true);
			highlighter.SetActive( _myRange );
			_hofMonth.Hide();

			new GetRanking( _type, _hofMonth.value, _myRange ).Run
				(
					result => {
						SetData( result );
						// The scroller jumps back to its first item only when the result has
						// entries.
						if ( result.ranking.Count > 0 ) rankingScroller.ToFirst();
						rankingScroller.gameObject.SetActive( true );
						loadingHint.SetActive( false );
					});
		}

		public void SetRankingType( GetRanking.RankingType type )
		{
			_type = type;
		}
		
		public void SetData( GetRanking.Result result )
		{
			// The showPlayerRange value from the result replaces the local toggle, so after each
			// load the range flag follows the server.
			_myRange = result.showPlayerRange;
			if ( _type.IsHof() )
			{
				if ( !_hofMonth.gameObject.activeSelf ) _hofMonth.SetActive( true );

				_hofMonth.ClearOptions();
				_hofMonth.AddOptions( result.yearMonth );
				_hofMonth.value = result.yearMonthIndex;
				// The caption is set directly from the chosen option's text, so it matches the
				// index the result selected.
				_hofMonth.captionText.text = _hofMonth.options[ result.yearMonthIndex ].text;
			}

			IProfile player = result.player;
			List< IProfile > rankings = result.ranking;

			player.Accept( _myRank );
			_scrollArea.SetActive( rankings.Count > 0 );
			rankingScroller.SetData( rankings );
		}

		public void ToggleMyRange()
		{
			// Flips between the full list and the player's range, then reloads with the new flag.
			_myRange = !_myRange;
			Refresh();
		}
	}
}
