/*
 * Unit unlock notice showing the unit's type icon, uppercase title and its image in the player's
 * current skin. It plays a victory sound when enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;
using static drataVio.models.Constants;
using scene.audio;

namespace prefabs
{
	public class UnlockUnitFeedback : MonoBehaviour
	{
		public Image iconImage;
		public Image mirroredIcon;

		public Text titleText;

		public Image unitImage;
		public Image mirroredImage;

		void OnEnable()
		{
			SoundController.PlaySound(Sound.VICTORY);
		}

		public void SetData(Unit unit)
		{
			// The icon and the picture are each set on both a plain and a mirrored Image.
			iconImage.sprite = mirroredIcon.sprite = unit.typeIcon;
			titleText.text = unit.GetTitle().ToUpper();

			SkinItem skin = Models.con.skinItems[Models.user.currentSkin];
			// The skinned sprite arrives through a callback.
			unit.GetSkinnedImage(skin, sprite => unitImage.sprite = mirroredImage.sprite = sprite);
		}
	}
}
