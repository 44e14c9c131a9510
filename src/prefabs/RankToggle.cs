using UnityEngine.UI;

namespace prefabs
{
	/// <summary>
	/// Toggle for one group rank of the member editor.
	/// </summary>
	public class RankToggle : Toggle
	{
		public int rank;
	}
}
