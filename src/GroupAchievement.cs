/*
 * Turns one achievement into a clickable icon whose click opens a dialog with the achievement's
 * title and its description for the current stage. Init looks up the description by ID, and the
 * sprite is set from ResourceHolder's named achievement sprites once the resource load event
 * fires.
 */
using UnityEngine;
using UnityEngine.UI;

using scene;
using drataVio.models.profiles;
using drataVio.models;


public class GroupAchievement : MonoBehaviour {

	private string _title;
	private string _text;

	public void Init(int acvID, int currentStage = 0) {
		Constants.Achievement acvDescripton = Models.con.achievements[acvID];

		// The sprite is applied inside the load event handler rather than read at once, so it is
		// set whenever ResourceHolder raises the event.
		ResourceHolder.LoadResourceEvent += (ResourceHolder resources) => {
			GetComponent<Image>().sprite = resources.achievementsNamed[acvID];
		};
		_title = acvDescripton.GetTitle();
		_text = acvDescripton.GetDescription(currentStage);
	}

	public void OnClick() {
		Dialog.Show(_title, _text, Models.i18n.Get("close"));
	}
}
