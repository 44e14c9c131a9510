/*
 * Settings row for resetting the account, with texts set on each Localization change while it is
 * enabled. Clicking asks for confirmation before ResetUser runs.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class ResetAccountSettingEntity : MonoBehaviour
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
			buttonText.text = Models.i18n.Get ("reset");
			// The texts are set only when a Localization change event arrives, not when the row is
			// enabled.
			labelText.text = Models.i18n.Get("setting_reset");
		}
		
		public void OnButtonClicked()
		{
			Dialog.Show(Models.i18n.Get("resetAccountDialogTitle"),Models.i18n.Get("resetAccountDialogText"),Models.i18n.Get("resetAccount"), delegate(Dialog d){
				// Here Refresh is the action class, not this row's method; it runs only once
				// ResetUser's result callback fires.
				new ResetUser().Run(delegate (DefaultResult result) {
					new Refresh().Run();
				});
			},Models.i18n.Get("cancel"));
		}
	}
}
