/*
 * Shows the town's money production and storage, and lists one MoneyInfoItem row for each
 * money-producing building. While enabled, it listens for Town change events and rebuilds
 * everything on each one. Refresh clears the row container, redraws the production and storage
 * gauges, and then instantiates a fresh row for every matching building.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

public class MoneyPage : prefabs.Page
{
	public Image productionDisplay;
	public Image productionDisplayBg;
	public Text productionText;
	public Text productionPercent;
	public Image storageDisplay;
	public Text storageText;
	public Text storagePercent;
	public Transform moneyInfoContainer;
	public GameObject moneyInfoPrefab;
	public Sprite redIconBg;
	public Sprite greenIconBg;

	public override string GetTitle()
	{
		return Models.i18n.Get("moneyOverview");
	}

	void OnEnable()
	{
		ChangeEventSource<Town>.Changed += OnTownChanged;
	}
	
	void OnDisable()
	{
		ChangeEventSource<Town>.Changed -= OnTownChanged;
	}

	void OnTownChanged( object sender, ChangedArgs<Town> args )
	{
		Refresh();
	}

	void Refresh()
	{
		Clear();
		SetProduction();
		SetStorage();

		foreach ( Town.Building b in Models.town.buildings.Values )
		{
			// Only buildings whose constants give resource "money" and class "production" get a
			// row, so storage buildings and other resources are skipped.
			Constants.Building con = Models.con.buildings[ b.type ];
			if ( !( con.resource == "money" && con.clazz == "production" ) ) continue;

			var item = moneyInfoContainer.AddInstance<prefabs.MoneyInfoItem>( moneyInfoPrefab );
			item.Init( b );
		}
	}

	void Clear()
	{
		foreach ( Transform item in moneyInfoContainer )
		{
			// Destroy takes effect at the end of the frame, so the old rows are still children
			// while the new ones are added.
			Destroy( item.gameObject );
		}
	}

	void SetProduction()
	{
		float level = Models.town.GetEnergyLevel();
		Image img = productionDisplay;
		// An energy level of 0.9 or more shows the green background and anything lower shows red;
		// for example, 0.85 gives red.
		Sprite sprite = level >= 0.9f ? greenIconBg : redIconBg;
		productionDisplayBg.sprite = sprite;
		img.sprite = sprite;
		productionDisplay.fillAmount = level;
		// The displayed production is the town maximum scaled by the energy level; for example, a
		// maximum of 1000 at level 0.8 shows 800.
		productionText.text = Models.i18n.Get( "outpost.resourceData.text", "prod", ( Models.town.maxProduction[ "money" ] * level ).ToString( "N0" ) );
		productionPercent.text = level.ToString( "P0" );
	}
	
	void SetStorage()
	{
		float cur = Models.town.wares[ "money" ];
		int max = Models.town.maxWares[ "money" ];
		// Float division of current by maximum; for example, 2500 of 10000 gives 0.25, shown as
		// 25%.
		float percent = cur / max;
		
		storageDisplay.fillAmount = percent;
		storageText.text = string.Format( "{0} / {1}", cur.ToString( "N0" ), max.ToString( "N0" ) );
		storagePercent.text = percent.ToString( "P0" );
	}
}
