/*
 * Base for components that display a requirement from a type and level.
 */
using UnityEngine;

namespace prefabs {
	public abstract class ARequirement : MonoBehaviour {
		public abstract void SetData(string type, int level);
	}
}
