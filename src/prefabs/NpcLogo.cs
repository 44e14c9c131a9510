/*
 * Marker component that Logo looks for to reuse an NPC logo child.
 */
using UnityEngine;

namespace prefabs {
	public class NpcLogo : MonoBehaviour {
	}
}
