using UnityEngine;
using UnityEngine.UI;

using drataVio.core.actions;
using drataVio.models;

namespace drataVio.town
{
	/// <summary>
	/// Icon over a building that has wares waiting or a transport unloading; a tap collects them.
	/// </summary>
	public class WaresIcon : MonoBehaviour
	{
		public Image icon;
		public Image fill;

		/// <summary>
		/// Turns the radial fill by how full the building's store is: a full turn at maxWares.
		/// </summary>
		public void AdjustRotation(Wares.BuildingWares buildingWares)
		{
			fill.fillAmount = (float)buildingWares.wares / buildingWares.maxWares;
		}

		/// <summary>
		/// Green while the town store has room, red when it is full.
		/// </summary>
		public void AdjustColor(int current, int max)
		{
			icon.color = Color.Lerp(Color.green, Color.red, (float)current / max);
		}

		/// <summary>
		/// Unloads the building's transport when one is unloading, else transfers its wares. The
		/// building type is the tag of the BuildingController above the icon; shops are named
		/// after their ware type.
		/// </summary>
		public void OnClick(Vector2 screenPos)
		{
			var building = transform.parent;
			while (building.GetComponent<BuildingController>() == null)
				building = building.parent;

			Map.Transport transport;
			if (Models.map.transports.TryGetValue(building.tag, out transport) && transport.IsUnloading())
				new UnloadTransport(transport.wareType).Run();
			else
				new TransferWares(building.tag).Run();
		}
	}
}
