/*
 * Exposes the sibling Button's click event and interactable flag, dimming the ad image whenever
 * the button is set non-interactable.
 */
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

public class AdButton : MonoBehaviour
{
	public Image _imgAd;

	public Button.ButtonClickedEvent onClick
	{
		get { return GetComponent<Button>().onClick; }
	}

	public bool interactable
	{
		get { return GetComponent<Button>().interactable; }
		set
		{
			GetComponent<Button>().interactable = value;
			_imgAd.color = value ? Color.white : new Color( 0.2f, 0.2f, 0.2f, 0.5f );
		}
	}
}
