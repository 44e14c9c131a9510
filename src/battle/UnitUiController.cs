/*
 * Overhead display for one unit: small and full layouts, each with a slider and skin icon, plus a
 * type icon tinted by party, a count text and damage popups. The first SetData sizes the sliders
 * to the model's start amount and reacts to DamageEvent, refreshing values and queueing popups one
 * after another. The second SetData sizes them to a given maximum and follows AmountChanged
 * instead. The Show and Hide methods switch layouts and the count.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using drataVio.battle;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Constants;
using scene;

namespace battle {

	public class UnitUiController : MonoBehaviour {
		
		public Color opponentIconColor;
		public Color ownIconColor;
		public GameObject smallContainer;
		public GameObject fullContainer;
		public Slider sliderSmall;
		public Image sliderFillSmall;
		public Image skinIconFull;
		public Slider sliderFull;
		public Image sliderFillFull;
		public Image skinIconSmall;
		public Image typeIcon;
		public Text count;
		public Animator uiAnimator;

		public GameObject damageContainer;
		public GameObject damagePrefab;

		private BattleUnitModel _model;

		public void SetData(BattleUnitModel model) {
			_model = model;
			
			var unitData = Models.con.units[model.type];
			typeIcon.sprite = unitData.typeIcon;
			typeIcon.color = _model.partyType == BattlePartyType.OPPONENT ? opponentIconColor : ownIconColor;

			sliderSmall.minValue = 0;
			// Sliders span 0 to the start amount, so the fill tracks the share left.
			sliderSmall.maxValue = model.startAmount;

			sliderFull.minValue = 0;
			sliderFull.maxValue = model.startAmount;

			UpdateAmountValue();

			model.DamageEvent += new BattleUnitModel.ApplyDamageDelegate(OnDamageEvent);
		}
		
		/// <summary>
		/// Defence variant: sliders span 0 to maxUnits, and values follow AmountChanged instead of
		/// DamageEvent.
		/// </summary>
		public void SetData(BattleUnitModel model, int maxUnits) {
			_model = model;

			sliderSmall.minValue = 0;
			sliderSmall.maxValue = maxUnits;
			sliderSmall.value = _model.amount;

			sliderFull.minValue = 0;
			sliderFull.maxValue = maxUnits;
			sliderFull.value = _model.amount;

			count.text = _model.amount.ToString();

			typeIcon.sprite = Models.con.units[_model.type].typeIcon;
			typeIcon.color = _model.partyType == BattlePartyType.OPPONENT ? opponentIconColor : ownIconColor;
			
			model.AmountChanged += delegate(object sender, BattleUnitModel.BattleUnitModelAmountEvent e) {
				sliderSmall.value = e.newAmount;
				sliderFull.value = e.newAmount;
				count.text = e.newAmount.ToString();
			};
		}
		
		private void OnDamageEvent(Unit origin, int damage) {
			UpdateAmountValue();

			// Popups whose fade has finished (alpha 0) are destroyed; the alpha filter below also
			// keeps them out of the count, since Unity destroys objects only at frame end.
			foreach(var child in damageContainer.Children().ToList()) {
				if(child.GetComponent<CanvasGroup>().alpha == 0) {
					Destroy(child);
				}
			}
			var damageUi = damageContainer.AddInstance<UnitUiDamage>(damagePrefab);
			damageUi.SetData(origin, damage);
			// The delay grows by 500 ms per other visible popup: three non-transparent children
			// give (3 - 1) * 500 = 1000 ms.
			StartCoroutine(FadeOutDamage(damageUi, (damageContainer.Children().Count(c => c.GetComponent<CanvasGroup>().alpha != 0) - 1) * 500));
		}
		
		/// <summary>
		/// The popup is switched off while waiting, then switched on with the amount wiggle and
		/// told to fade.
		/// </summary>
		private IEnumerator FadeOutDamage(UnitUiDamage damageUi, int waitForMilli) {
			damageUi.SetActive(false);
			yield return new WaitForSeconds(waitForMilli * 0.001f);
			uiAnimator.SetTrigger("WiggleAmount");
			damageUi.SetActive(true);
			damageUi.FadeOut();
		}

		private void UpdateAmountValue() {
			// At zero the sliders are hidden instead of set.
			if(_model.amount == 0) {
				sliderSmall.gameObject.SetActive(false);
				sliderFull.gameObject.SetActive(false);
			} else {
				sliderSmall.value = _model.amount;
				sliderFull.value = _model.amount;
			}

			count.text = _model.amount.ToString();

			// The fill goes from red to green by the remaining share: 30 of 60 gives (0.5, 0.5,
			// 0).
			sliderFillSmall.color = Color.Lerp(Color.red, Color.green, ((float)_model.amount)/((float)_model.startAmount));
			sliderFillFull.color = Color.Lerp(Color.red, Color.green, ((float)_model.amount)/((float)_model.startAmount));
		}
		
		public void ShowFullInfo() {
			smallContainer.SetActive(false);
			fullContainer.SetActive(true);
		}
		
		public void ShowSmallInfo() {
			smallContainer.SetActive(true);
			fullContainer.SetActive(false);
		}
		
		public void HideAmount() {
			count.gameObject.SetActive(false);
		}
		
		public void ShowAmount() {
			count.gameObject.SetActive(true);
		}
		
		public void SetSkin(string skin) {
			// Null, empty or default skins keep the icons as they are; others set both sprites
			// when ResourceHolder raises LoadResourceEvent.
			if(string.IsNullOrEmpty(skin) || skin == "default") {
				return;
			}

			skinIconSmall.gameObject.SetActive(true);
			skinIconFull.gameObject.SetActive(true);

			ResourceHolder.LoadResourceEvent += delegate(ResourceHolder resources) {
				var sprite = resources.skinIconsNamed[skin];
				skinIconSmall.sprite = sprite;
				skinIconFull.sprite = sprite;
			};
		}
		
	}

}
