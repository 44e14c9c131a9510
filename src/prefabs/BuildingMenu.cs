using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	/// <summary>
	/// HUD menu of the selected building, with its name and level.
	/// </summary>
	public class BuildingMenu : MonoBehaviour
	{
		public Text buildingName;
		public Text level;

		public void Show(string buildingType)
		{
			Town.Building building = Models.town.buildings[buildingType];
			buildingName.text = building.GetName();
			level.text = $"{Models.i18n.Get("level")} {building.level}";
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
