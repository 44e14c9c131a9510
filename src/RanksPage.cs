/*
 * Lists every rank in two columns and highlights the user's current rank along with progress
 * toward the next one. The rank rows are built lazily on the first User change event. Each event
 * then moves the highlight and updates the progress bar, the points text and both rank icons.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

public class RanksPage : prefabs.Page
{
	public GameObject rankPrefab;
	public Text rankPoints;
	public Slider progress;
	public Image currentRankIcon;
	public Image nextRankIcon;
	public GameObject leftCol;
	public GameObject rightCol;
	int _currentRank;
	int _currentProgress = -1;
	List< RankItem > _ranks;

	public override string GetTitle()
	{
		return Models.i18n.Get("ranksOverview");
	}

	void OnEnable()
	{
		ChangeEventSource<User>.Changed += OnUserChange;
	}

	void OnDisable()
	{
		ChangeEventSource<User>.Changed -= OnUserChange;
	}
	
	public void OnUserChange( object sender, ChangedArgs<User> args )
	{
		if ( _ranks == null ) Init();

		UpdateCurrentRank( args.Now );
	}

	void Init()
	{
		_ranks = new List<RankItem>();
		for ( int i = 1; i <= Models.con.ranks.Count; i++ )
		{
			// The first half, by integer division, goes to the left column; with 9 ranks, ranks 1
			// to 4 go left and 5 to 9 go right.
			GameObject col = i <= Models.con.ranks.Count / 2 ? leftCol : rightCol;
			RankItem item = col.AddInstance<RankItem>( rankPrefab );
			item.Init( i );
			_ranks.Add( item );
		}
	}

	void UpdateCurrentRank( User user )
	{
		if ( user.rank != _currentRank )
		{
			// A value of 0 means nothing is highlighted yet, so there is no previous row to reset;
			// ranks are 1-based while the list is 0-based.
			if ( _currentRank > 0 ) _ranks[ _currentRank - 1 ].SetNormal();
			_ranks[ user.rank - 1 ].SetCurrent();
			_currentRank = user.rank;
		}

		// At the last rank there is no next threshold to index, so progress, points and icons keep
		// their previous values.
		if ( user.rank == Models.con.ranks.Count ) return;

		_currentProgress = user.rankProgress;
		progress.value = _currentProgress;

		int currentRankPoints = Models.con.ranks[ user.rank - 1 ];
		int nextRankPoints = Models.con.ranks[ user.rank ];
		int realUserRankPoints = user.rankPoints;
		// Points are shown relative to the current rank's threshold; with thresholds 100 and 250
		// and 180 points, this shows 80 / 150.
		rankPoints.text = string.Format( "{0} / {1}", realUserRankPoints - currentRankPoints, nextRankPoints - currentRankPoints);
		currentRankIcon.sprite = Models.con.GetRankSprite( user.rank );
		nextRankIcon.sprite = Models.con.GetRankSprite( user.rank + 1 );
	}
}
