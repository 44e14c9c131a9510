/*
 * Displays a profile's logo as one child view chosen by profile kind. SetData resets the button,
 * records whether clicks open a profile, and calls profile.Accept, which dispatches to one Visit
 * overload. Each Visit reuses the first child if it carries the wanted component; otherwise it
 * replaces that child with a fresh prefab instance scaled to fit this rect. It then resets the
 * button. Only user and group profiles get a click handler, and only when profile linking is on.
 */
using System;
using drataVio.core;
using drataVio.models.profiles;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class Logo : MonoBehaviour, IProfileView {
		public GameObject avatarLogoPrefab;
		public GameObject simpleLogoPrefab;
		public GameObject npcLogoPrefab;
		
		public Button button;
		
		/// <summary>
		/// Whether user and group logos open their profile on click; it is set on every SetData
		/// call.
		/// </summary>
		private bool _profileLink = true;
		
		public void SetData(IProfile profile, bool profileLink = true) {
			button.onClick.RemoveAllListeners();
			_profileLink = profileLink;
			
			profile.Accept(this);
		}
		
		#region IProfileView interface
		public void Visit(IUserProfile profile) {
			var avatarLogo = GetImage<AvatarLogo>();
			
			if (avatarLogo == null) {
				avatarLogo = gameObject.AddInstance<AvatarLogo>(avatarLogoPrefab);
				ScaleToParent(avatarLogo.gameObject);
			}
			
			avatarLogo.SetData(profile.image);
			
			ResetButton();
			
			if (_profileLink) {
				button.onClick.AddListener(() => {
					SoundController.PlaySound(Sound.WINDOW_OPEN);
					UserHelpers.DisplayProfile(profile);
				});
				
				button.interactable = true;
			}
		}

		/// <summary>
		/// NPC logos get no data and no click action, so the prefab is shown as it is.
		/// </summary>
		public void Visit(INpcProfile profile) {
			var npcLogo = GetImage<NpcLogo>();
			
			if (npcLogo == null) {
				npcLogo = gameObject.AddInstance<NpcLogo>(npcLogoPrefab);
				ScaleToParent(npcLogo.gameObject);
			}
			
			ResetButton();
		}

		public void Visit(IGroupProfile profile) {
			var simpleLogo = GetImage<SimpleLogo>();
			
			if (simpleLogo == null) {
				simpleLogo = gameObject.AddInstance<SimpleLogo>(simpleLogoPrefab);
				ScaleToParent(simpleLogo.gameObject);
			}
			
			simpleLogo.SetData("group", profile.image);
			
			ResetButton();
			
			if (_profileLink) {
				button.onClick.AddListener(() => {
					SoundController.PlaySound(Sound.WINDOW_OPEN);
					GroupHelpers.DisplayProfile(profile);
				});
				
				button.interactable = true;
			}
		}

		public void Visit(IAdminProfile profile) {
			var simpleLogo = GetImage<SimpleLogo>();
			
			if (simpleLogo == null) {
				simpleLogo = gameObject.AddInstance<SimpleLogo>(simpleLogoPrefab);
				ScaleToParent(simpleLogo.gameObject);
			}
			
			simpleLogo.SetData("admin", profile.image);
			
			ResetButton();
		}
		#endregion
		
		private void Awake() {
			if (transform.childCount >= 1) {
				ScaleToParent(transform.GetChild(0).gameObject);
			}
		}

		/// <summary>
		/// Returns the first child's T component. If the child exists but lacks one, the child is
		/// destroyed so a new instance can take its place, and null is returned.
		/// </summary>
		private T GetImage<T>() where T : MonoBehaviour {
			if (transform.childCount >= 1) {
				var child = transform.GetChild(0).gameObject;
				var comp = child.GetComponent<T>();
				
				if (comp != null) {
					return comp;
				}
				
				Destroy(child);
			}
			
			return null;
		}
		
		/// <summary>
		/// Throws when no button is assigned. Otherwise it leaves the button non-interactable with
		/// no listeners, so only the linked branches turn it back on.
		/// </summary>
		private void ResetButton() {
			if (!button) {
				throw new InvalidOperationException("no button for logo = " + gameObject.GetPath());
			}
			
			button.onClick.RemoveAllListeners();
			button.interactable = false;
		}

		/// <summary>
		/// Scales the child by parent size over child size on each axis, e.g. a 200x400 child in a
		/// 100x100 parent gets a scale of 0.5, 0.25, 1.
		/// </summary>
		private void ScaleToParent(GameObject obj) {
			var parentRect = transform as RectTransform;
			var objRect = obj.transform as RectTransform;
			
			obj.transform.localScale = new Vector3(
				parentRect.rect.width / objRect.rect.width,
				parentRect.rect.height / objRect.rect.height,
				1
			);
		}
	}
}
