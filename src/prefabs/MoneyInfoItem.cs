/*
 * Fills one building row on the money page with its name, level, production and storage. When the
 * building's level is 0, the row is greyed out and the storage bar is hidden.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class MoneyInfoItem : MonoBehaviour
	{
		public Text buildingName;
		public Text productionDisplay;
		public Slider storageDisplay;
		public Text storageText;
		public Text levelText;
		
		readonly Color white = new Color32(235, 235, 235, 255);
		readonly Color lightGrey = new Color32(157, 157, 157, 128);

		public void Init( Town.Building building )
		{
			Constants.Building con = building.GetCon();

			float prod = 0;
			int rawProd = 0;
			int storage = 0;
			int maxStorage = 0;

			// Production buildings report their own output scaled by town energy and their own
			// store, so primary effect 200 at level 0.5 gives 100. Storage buildings report the
			// town-wide stock of their resource, and any other class keeps all zeros.
			if ( con.clazz == "production" && building.level > 0 )
			{
				rawProd = building.primaryEffect;
				prod = rawProd * Models.town.GetEnergyLevel();
				storage = Models.wares.buildings[ building.type ].wares;
				maxStorage = Models.wares.buildings[ building.type ].maxWares;
			}
			else if ( con.clazz == "storage" )
			{
				storage = Models.town.wares[ con.resource ];
				maxStorage = Models.town.maxWares[ con.resource ];
			}

			buildingName.text = building.GetName();
			levelText.text = building.level > 0 ? building.level.ToString() : "-";
			// Zero production, which includes every storage building, shows a dash instead of a
			// figure.
			productionDisplay.text = prod > 0 ? Models.i18n.Get( "outpost.resourceData.text", "prod", prod.ToString( "N0" ) ) : "-";
			storageDisplay.SetActive( building.level > 0 );
			storageDisplay.maxValue = maxStorage;
			storageDisplay.value = storage;
			// With level 0 the storage text is a dash even when the storage branch filled in
			// values.
			storageText.text = building.level > 0 ? string.Format( "{0} / {1}", storage.ToString( "N0" ), maxStorage.ToString( "N0" ) ) : "-";
			Color c = building.level > 0 ? white : lightGrey;
			buildingName.color = storageText.color = productionDisplay.color = levelText.color = c;
		}

	}
}
