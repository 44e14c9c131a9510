/*
 * Shows one side of a battle: name, logo, rank, starting count, losses, remaining units and
 * booster icons. SetData stores the counts and calls UpdateView, which writes the numbers and
 * visits the profile. User and NPC profiles then choose what to show; group and admin profiles
 * change nothing. The four-argument SetData listens to each unit model and updates losses live.
 * Booster lists come from constants on an instance's first OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;
using System.Linq;

using battle;
using drataVio.models;
using drataVio.models.profiles;
using prefabs;

namespace drataVio.battle
{
	public class BattlePartyOverlayController : MonoBehaviour, IProfileView
	{
		public Sprite attackerIcon;
		public Sprite defenderIcon;
		public Image roleIcon;
		
		public GameObject userContainer;
		public Transform boosterContainer;
		
		public Logo logo;
		public Text username;
		public Image rankIcon;
		public Text rankName;

		public Text start;
		public Text losses;
		public Text current;

		private IProfile _profile;
		private int _start;
		private int _losses;
		private int _current;
		private bool _initialized;

		/// <summary>
		/// Static and shared by all overlays, but reassigned on each instance's first OnEnable, so
		/// Models.con must be loaded before an overlay is first enabled.
		/// </summary>
		private static Color32 activeColor;
		private static Color32 inactiveColor;

		/// <summary>
		/// Order matters: booster i is drawn in child i of boosterContainer.
		/// </summary>
		private static List<Constants.BoosterItem> attackBoosters;
		private static List<Constants.BoosterItem> defenseBoosters;

		private void OnEnable()
		{
			if (_initialized)
				return;
			
			activeColor = new Color32(255, 255, 255, 255);
			inactiveColor = new Color32(255, 255, 255, 96);

			attackBoosters = new List<Constants.BoosterItem>
			{
				Models.con.boosterItems["powerOffensive"],
				Models.con.boosterItems["healthOffensive"],
				Models.con.boosterItems["medEvac"],
				Models.con.boosterItems["lootBonus"]
			};

			defenseBoosters = new List<Constants.BoosterItem>
			{
				Models.con.boosterItems["powerDefensive"],
				Models.con.boosterItems["healthDefensive"]
			};

			_initialized = true;
		}

		/// <summary>
		/// Has no unit tracking. The booster row is hidden after UpdateView because visiting a user
		/// profile turns it on.
		/// </summary>
		public void SetData(IProfile profile, int start)
		{
			_profile = profile;

			_start = start;
			_losses = 0;
			_current = start;
			UpdateView();

			boosterContainer.gameObject.SetActive(false);
		}


		public void SetData(IProfile profile, List<UnitController> units, bool isAttacker, List<string> boosters)
		{
			_profile = profile;

			// The starting total is the sum of all unit amounts, for example 30 + 12 = 42.
			var startValue = units.Sum(e => e.model.amount);
			_start = startValue;
			_losses = 0;
			_current = startValue;

			roleIcon.sprite = isAttacker ? attackerIcon : defenderIcon;

			UpdateView();
			foreach (var unit in units)
			{
				unit.model.AmountChanged += (sender, e) =>
				{
					// With amount going from 30 to 25 the delta is 5, so losses become 5 and
					// current 42 - 5 = 37.
					_losses += e.GetDelta();
					_current = _start - _losses;
					losses.text = _losses.ToString();
					current.text = _current.ToString();
				};
			}

			// Children beyond the list length are hidden, so the container needs at least four
			// children for attackers and two for defenders.
			var relatedBoosters = isAttacker ? attackBoosters : defenseBoosters;
			int bI = 0;
			foreach (var booster in relatedBoosters)
			{
				var t = boosterContainer.GetChild (bI++);
				var image = t.GetComponent<Image> ();

				image.sprite = booster.icon;
				// Active boosters are shown at full alpha, others at alpha 96 of 255.
				image.color = boosters.Contains(booster.type) ? activeColor : inactiveColor;
				t.gameObject.SetActive (true);
			}

			while (bI < boosterContainer.childCount)
			{
				boosterContainer.GetChild (bI++).gameObject.SetActive (false);
			}
		}

		private void UpdateView()
		{
			start.text = _start.ToString();
			losses.text = _losses.ToString();
			current.text = _current.ToString();

			_profile.Accept(this);
		}

		/// <summary>
		/// User profiles show rank and the booster row; NPC profiles hide both.
		/// </summary>
		public void Visit(IUserProfile profile)
		{
			userContainer.SetActive(true);
			username.text = profile.name;
			logo.SetData(profile, true);
			
			rankIcon.sprite = profile.RankIcon();
			rankName.text = profile.RankText();
			rankIcon.gameObject.SetActive(true);
			rankName.gameObject.SetActive(true);

			boosterContainer.gameObject.SetActive(true);
		}

		public void Visit(INpcProfile profile)
		{
			userContainer.SetActive(true);
			username.text = profile.name;
			logo.SetData(profile, true);

			rankIcon.gameObject.SetActive(false);
			rankName.gameObject.SetActive(false);

			boosterContainer.gameObject.SetActive(false);
		}

		public void Visit(IGroupProfile profile)
		{
		}

		public void Visit(IAdminProfile profile)
		{
		}
	}
}
