/*
 * Renders one rank row with its number, icon and localized name for the rank passed to Init. It is
 * coloured either as the highlighted current rank or in alternating stripes chosen by rank parity.
 * Init has to run before SetNormal can pick the right stripe.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

public class RankItem : MonoBehaviour
{
	public Text rankNumber;
	public Image rankIcon;
	public Text rankName;

	private static readonly Color32 _lightBgColor = new Color32(235, 235, 235, 16);
	private static readonly Color32 _lightNumberColor = new Color32(235, 235, 235, 64);
	private static readonly Color32 _lightTextColor = new Color32(235, 235, 235, 255);
	private static readonly Color32 _darkBgColor = new Color32(0, 0, 0, 0);
	private static readonly Color32 _darkNumberColor = new Color32(235, 235, 235, 64);
	private static readonly Color32 _darkTextColor = new Color32(235, 235, 235, 255);
	private static readonly Color32 _currentBgColor = new Color32(0, 170, 61, 255);
	private static readonly Color32 _currentNumberColor = new Color32(41, 40, 39, 64);
	private static readonly Color32 _currentTextColor = new Color32(41, 40, 39, 255);
	/// <summary>
	/// Set by Init and read by SetNormal to choose the stripe colours; it stays 0 until Init runs.
	/// </summary>
	int _rank;

	public void Init( int rank )
	{
		_rank = rank;
		
		rankNumber.text = rank.ToString();
		rankIcon.sprite = Models.con.GetRankSprite(rank);
		rankName.text = Models.i18n.Get("rank_" + rank);

		SetNormal();
	}

	public void SetCurrent()
	{
		GetComponent<Image>().color = _currentBgColor;
		rankNumber.color = _currentNumberColor;
		rankName.color = _currentTextColor;
	}

	public void SetNormal()
	{
		// Odd ranks get the transparent background and even ranks the faint light one; for
		// example, rank 3 is dark and rank 4 is light.
		if ( _rank % 2 == 1 )
		{
			GetComponent<Image>().color = _darkBgColor;
			rankNumber.color = _darkNumberColor;
			rankName.color = _darkTextColor;
		}
		else
		{
			GetComponent<Image>().color = _lightBgColor;
			rankNumber.color = _lightNumberColor;
			rankName.color = _lightTextColor;
		}
	}
}
