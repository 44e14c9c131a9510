/*
 * Draws a layered avatar from a dot-separated string of at least ten integers. SetData parses the
 * string, positions the layers according to the sex of the body item, and leaves sprite assignment
 * to a ResourceHolder.LoadResourceEvent handler. The helpers set each layer's sprite by item id
 * and hide layers that have no id or no sprite.
 */
using System;
using System.Linq;
using drataVio.core;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class AvatarLogo : MonoBehaviour {
		public Image bg;
		public Image avatar;
		public Image shirt;
		public Image pants;
		public Image logo;
		public Image shades;
		public Image beard;
		public Image hair;
		public Image vest;
		public Image frame;
		
		
		/// <summary>
		/// Index order: 0 background, 1 body, 2 pants, 3 shirt, 4 logo, 5 shades, 6 beard, 7 hair,
		/// 8 vest, 9 frame; extra components are ignored.
		/// </summary>
		public void SetData(string valueString) {
			int[] values;
			
			try {
				values = valueString.Split('.').Select(v => int.Parse(v)).ToArray();
			}
			catch (Exception e) {
				throw new ArgumentException("valueString = " + valueString + " cannot be parsed - " + e.Message);				
			}
			
			if (values.Length < 10) {
				throw new ArgumentException("valueString = " + valueString + " doesn't have 10 components");
			}
			
			// The body item's sex picks one of two sets of layer offsets; any value other than
			// "male" uses the second set.
			var sex = Models.con.avatarItems[values[1]].sex;
			
			if (sex == "male") {
				avatar.rectTransform.anchoredPosition = new Vector2(16, 0);
				shirt.rectTransform.anchoredPosition = new Vector2(41, -148);
				pants.rectTransform.anchoredPosition = new Vector2(16, -418);
				logo.rectTransform.anchoredPosition = new Vector2(94, -187);
				shades.rectTransform.anchoredPosition = new Vector2(132, -66);
				hair.rectTransform.anchoredPosition = new Vector2(119, 0);
				beard.rectTransform.anchoredPosition = new Vector2(131, -78);
				vest.rectTransform.anchoredPosition = new Vector2(68, -129);
			}
			else {
				avatar.rectTransform.anchoredPosition = new Vector2(0, 0);
				shirt.rectTransform.anchoredPosition = new Vector2(89, -162);
				pants.rectTransform.anchoredPosition = new Vector2(0, -374);
				logo.rectTransform.anchoredPosition = new Vector2(92, -202);
				shades.rectTransform.anchoredPosition = new Vector2(125, -64);
				hair.rectTransform.anchoredPosition = new Vector2(89, 0);
				beard.rectTransform.anchoredPosition = new Vector2(115, -78);
				vest.rectTransform.anchoredPosition = new Vector2(75, -121);
			}
			
			ResourceHolder.LoadResourceEvent += resources => {
				bg.sprite = resources.avatarBgNamed[values[0]];
				SetupImage(resources, avatar, values[1]);
				SetupImage(resources, shirt, values[3]);
				SetupImage(resources, pants, values[2]);
				SetupImageOptional(resources, logo, values[4]);
				SetupImageOptional(resources, shades, values[5]);
				SetupImageOptional(resources, beard, values[6]);
				SetupImageOptional(resources, hair, values[7]);
				SetupImageOptional(resources, vest, values[8]);
				
				// If the shirt ended up hidden, for example because its id has no sprite, the
				// whole figure is hidden and only the background and frame remain.
				if (!shirt.gameObject.activeSelf) {
					avatar.SetActive(false);
					shirt.SetActive(false);
					pants.SetActive(false);
					logo.SetActive(false);
					shades.SetActive(false);
					beard.SetActive(false);
					hair.SetActive(false);
					vest.SetActive(false);
				}
				
				frame.sprite = resources.avatarFrameNamed[values[9]];
			};
		}
		
		private static void SetupImage(ResourceHolder resources, Image image, int id) {
			DoSetupImage(resources, image, id, false);
		}

		private static void SetupImageOptional(ResourceHolder resources, Image image, int id) {
			DoSetupImage(resources, image, id, true);
		}
		
		private static void DoSetupImage(ResourceHolder resources, Image image, int id, bool optional) {
			// An id of zero or below means the layer is absent: optional layers are hidden and
			// mandatory ones throw.
			if (id <= 0) {
				if (!optional) {
					throw new ArgumentException("id = " + id + " must be set for image = " + image.name);
				}
			
				image.gameObject.SetActive(false);
				return;
			}
			
			// The sprite is cleared first so that a sprite from an earlier SetData cannot remain
			// when the new id is not found.
			image.sprite = null;
			
			Sprite sprite;

			if (resources.avatarItemsNamed.TryGetValue(id, out sprite)) {
				image.sprite = sprite;
			}
			
			image.SetActive(image.sprite != null);
		}
	}
}
