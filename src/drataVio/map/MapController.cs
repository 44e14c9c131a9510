using UnityEngine;

namespace drataVio.map
{
	/// <summary>
	/// The sector map view. While it is active the auto refresh of a group war uses the map
	/// interval.
	/// </summary>
	public class MapController : MonoBehaviour
	{
		public static bool visible { get; private set; }

		public Transform mapCamera;
		public Transform groupWarRegion;
		public Transform iterationRegion;

		private void OnEnable()
		{
			visible = true;
		}

		private void OnDisable()
		{
			visible = false;
		}

		public void ZoomToGroupWarRegion()
		{
			ZoomTo(groupWarRegion);
		}

		public void ZoomToIterationRegion()
		{
			ZoomTo(iterationRegion);
		}

		private void ZoomTo(Transform region)
		{
			mapCamera.position = region.position;
			mapCamera.rotation = region.rotation;
		}
	}
}
