/*
 * Damage popup that shows the attacking unit's type icon and damage number, and fades out through
 * an animator trigger.
 */
using UnityEngine;
using UnityEngine.UI;

using static drataVio.models.Constants;

namespace battle {
	public class UnitUiDamage : MonoBehaviour {

		public Animator animator;
		public Image icon;
		public Text text;

		public void SetData(Unit unit, int damage) {
			icon.sprite = unit.typeIcon;
			text.text = damage.ToString();
		}

		public void FadeOut() {
			animator.SetTrigger("DamageFadeOut");
		}

	}

}
