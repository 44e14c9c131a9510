/*
 * Shows a three-layer logo (background, middle, foreground) chosen by index and logo type, and can
 * also compose a small group logo into one texture. The string forms take exactly three
 * dot-separated integers. The indices are stored at once, while sprites are set and textures built
 * inside ResourceHolder.LoadResourceEvent handlers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class SimpleLogo : MonoBehaviour {
		public const int LAYER_COUNT = 3;
		
		public delegate void TextureDelegate(Texture2D texture);
		
		public Image backgroundImage;
		public Image middleImage;
		public Image foregroundImage;
		
		
		
		public int background { get; private set; }
		public int middle { get; private set; }
		public int foreground { get; private set; }
		
		/// <summary>
		/// Sprites are looked up under resources.logos[type] by layer name and index once resources
		/// load.
		/// </summary>
		public void SetData(string type, int background, int middle, int foreground) {
			this.background = background;
			this.middle = middle;
			this.foreground = foreground;
			
			scene.ResourceHolder.LoadResourceEvent += resources => {
				this.backgroundImage.sprite = resources.logos[type]["background"][background];
				this.middleImage.sprite = resources.logos[type]["middle"][middle];
				this.foregroundImage.sprite = resources.logos[type]["foreground"][foreground];
			};
		}
		
		public void SetData(string type, string valueString) {
			var values = valueString.Split('.');
			
			// For example "4.0.12" gives background 4, middle 0 and foreground 12; any other part
			// count throws.
			if (values.Length == 3) {
				SetData(type, int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]));
			}
			else {
				throw new ArgumentException("Logo.SetData: Invalid data length = " + values.Length);
			}
		}
		
		public static void GetGroupLogoAsTexture2D(string valueString, TextureDelegate textureDelegate) {
			var values = valueString.Split('.');
			
			if (values.Length != 3) {
				throw new ArgumentException("Logo.SetData: Invalid data length = " + values.Length);
			}
			
			var background = int.Parse(values[0]);
			var middle = int.Parse(values[1]);
			var foreground = int.Parse(values[2]);
			
			scene.ResourceHolder.LoadResourceEvent += resources => {
				var backgroundSprite = resources.logoGroupSmallBackgroundNamed[background];
				var middleSprite = resources.logoGroupSmallMiddleNamed[middle];
				var foregroundSprite = resources.logoGroupSmallForegroundNamed[foreground];
				
				// The result takes the background sprite's rect size and starts from the
				// background texture's pixels. The middle and foreground layers are drawn over it
				// before Apply, and then the delegate receives the texture.
				var texture = new Texture2D((int)backgroundSprite.rect.width, (int)backgroundSprite.rect.height, backgroundSprite.texture.format, true);
				texture.SetPixels(backgroundSprite.texture.GetPixels());
				
				MergeSpriteIntoTexture(middleSprite.texture, texture);
				MergeSpriteIntoTexture(foregroundSprite.texture, texture);
				
				texture.Apply();
				
				textureDelegate(texture);
			};
		}
		
		/// <summary>
		/// Copies each layer pixel with nonzero alpha to the same coordinates. Partial alpha
		/// replaces the pixel rather than blending, and fully transparent pixels leave the texture
		/// unchanged.
		/// </summary>
		private static void MergeSpriteIntoTexture(Texture2D spriteTexture, Texture2D texture) {
			for (var x = 0; x < texture.width; x++) {
				for (var y = 0; y < texture.height; y++) {
					var col = spriteTexture.GetPixel(x, y);
					
					if (col.a != 0) {
						texture.SetPixel(x, y, col);
					}
				}
			}
		}
	}
}
