/*
 * Settings row for account deletion whose texts are set on each Localization change while it is
 * enabled. Clicking the button asks for confirmation before the DeleteUser action runs.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class DeleteAccountSettingEntity : MonoBehaviour
	{	
		public Text labelText;
		public Text buttonText;
		public Image buttonImage;
		
		void OnEnable()
		{
			ChangeEventSource<Localization>.Changed += OnLocalizationChanged; 
		}
		
		void OnDisable()
		{
			ChangeEventSource<Localization>.Changed -= OnLocalizationChanged;
		}
		
		void OnLocalizationChanged( object sender, ChangedArgs<Localization> e )
		{
			Refresh();
		}
		
		void Refresh()
		{		
			// The texts are set only when a Localization change event arrives, not when the row is
			// enabled.
			buttonText.text = Models.i18n.Get ("delete");
			labelText.text = Models.i18n.Get("setting_delete");
		}
		
		public void OnButtonClicked()
		{
			// DeleteUser runs only from the delegate attached to the confirm label; no delegate is
			// passed with the cancel label.
			Dialog.Show(Models.i18n.Get("deleteAccountDialogTitle"),Models.i18n.Get("deleteAccountDialogText"),Models.i18n.Get("deleteAccount"), delegate(Dialog d) {
				new DeleteUser().Run();
			},Models.i18n.Get("cancel"));
		}
	}
}
