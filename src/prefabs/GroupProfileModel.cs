using System.Collections.Generic;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;

namespace prefabs {
	/// <summary>
	/// Another group's profile as loaded by GetGroup for the group window.
	/// </summary>
	public class GroupProfileModel : GroupProfile, IGroupProfileable {
		public int rankPoints { get; set; }
		public string profileText { get; set; }
		public bool searching { get; set; }
		public bool applying { get; set; }
		public List<Achievement> achievements { get; set; }
		public Dictionary<int, Group.Member> members { get; set; }
	}
}
