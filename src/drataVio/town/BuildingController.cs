/*
 * Displays one town building. It switches between built and ruin objects by level, labels the
 * building with either its level or an upgrade percentage, tints its tagged renderers on
 * selection, and drives a wares or transport icon. SetData is the entry point. It sets the built
 * or ruin state, then either starts a timer that rewrites the percentage every tick or clears the
 * upgrade state. _nextBuilding and _timer are shared by SetUpgradeInfo, ClearUpgradeInfo and
 * OnDisable, which each deregister any existing timer before dropping it. The label's visibility
 * and size depend on _nextBuilding and the building-level setting.
 */
using System;
using System.Collections.Generic;
using drataVio.models.types;
using scene;
using UnityEngine;
using UnityEngine.UI;

using drataVio.core;
using drataVio.models;
using drataVio.tutorial;
using scene.ui;

namespace drataVio.town
{
	public class BuildingController : MonoBehaviour
	{

		public GameObject built;
		public GameObject ruin;
		public GameObject ui;

		public Image upgradingIcon;
		public WaresIcon waresIcon;
		public Text infoText;

		/// <summary>
		/// Upgrade currently shown, or null when there is none; it decides the label size and
		/// whether SetData writes the level number.
		/// </summary>
		private Town.NextEntry _nextBuilding;

		private TimerController.Timer _timer;

		private bool _selected;
		private List<Renderer> _renderers;

		void Awake()
		{
			_selected = false;
			_renderers = new List<Renderer>();
			foreach (Renderer r in GetComponentsInChildren<Renderer>())
			{
				// Only child renderers carrying the same tag as this object are collected, so
				// Select and Unselect leave other renderers untouched.
				if (r.CompareTag(tag))
				{
					_renderers.Add(r);
				}
			}
		}

		void Start()
		{
			// Subscribed on Start and removed on destroy.
			Settings.BUILDING_LEVEL.Changed += OnBuildingLevelChanged;
		}

		void OnDestroy()
		{
			Settings.BUILDING_LEVEL.Changed -= OnBuildingLevelChanged;
		}

		private void OnBuildingLevelChanged(object sender, Settings.SettingChangedEvent e)
		{
			SetInfoTextVisibility();
		}

		void OnEnable()
		{
			SetInfoTextVisibility();
		}

		void OnDisable()
		{
			// Disabling stops the ticking, and OnEnable does not restart it, so progress display
			// resumes only after another SetData call.
			if (_timer != null)
			{
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
		}

		private void SetInfoTextVisibility()
		{
			// Three cases: level label at max size 60 when the setting is on and no upgrade runs;
			// percentage at size 40 during any upgrade, whatever the setting; hidden otherwise.
			if (Settings.BUILDING_LEVEL.IsEnabled() && _nextBuilding == null)
			{
				infoText.SetActive(true);
				infoText.resizeTextMaxSize = 60;
			}
			else if (_nextBuilding != null)
			{
				infoText.SetActive(true);
				infoText.resizeTextMaxSize = 40;
			}
			else
			{
				infoText.SetActive(false);
			}
		}

		public void SetData(Town.Building building)
		{
			SetLevel(building.level);
			SetUpgradeInfo(building.GetNext());
			// During an upgrade the label belongs to OnSecondTick, so the level is written only
			// when none runs; level 0 gives an empty label.
			if (_nextBuilding == null)
				infoText.text = building.level == 0 ? string.Empty : building.level.ToString();
		}

		public void SetSimple(bool show)
		{
			// True maps to level 1 (built) and false to level 0 (ruin).
			SetLevel(show ? 1 : 0);
			ClearUpgradeInfo();
		}

		private void SetLevel(int level)
		{
            // Any positive level counts as built; zero or negative shows the ruin.
            if (level > 0)
            {
                built.SetActive(true);
                ruin.SetActive(false);
            }
            else
            {
                built.SetActive(false);
                ruin.SetActive(true);
            }
        }

		private void SetUpgradeInfo(Town.NextEntry nextBuilding)
		{
			// Removing the old timer first keeps two timers from writing the same label.
			if (_timer != null)
			{
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}

			if (nextBuilding != null)
			{
				// Must be set before SetInfoTextVisibility so the label switches to the upgrade
				// size of 40.
				_nextBuilding = nextBuilding;

				upgradingIcon.SetActive(true);
				SetInfoTextVisibility();

				// OnSecondTick receives the remaining seconds, and ClearUpgradeInfo is handed over
				// so the timer can reset the icon and label.
				_timer = TimerController.RegisterTimer(nextBuilding.dtEnd, OnSecondTick, 1, ClearUpgradeInfo);
			}
			else
			{
				ClearUpgradeInfo();
			}
		}

		private void ClearUpgradeInfo()
		{
			if (_timer != null)
			{
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}

			_nextBuilding = null;
			upgradingIcon.SetActive(false);
			SetInfoTextVisibility();
		}

		private void OnSecondTick(double remaining)
		{
			// A 600-second upgrade with 150 seconds remaining gives 1 - 150/600 = 0.75, which P0
			// formats as 75 percent with no decimals.
			double duration = (_nextBuilding.dtEnd - _nextBuilding.dtStart).TotalSeconds;
			double progress = 1 - remaining / duration;
			string newText = progress.ToString("P0");

			// P0 rounds to whole percents, so many ticks produce the same string and the label is
			// reassigned only when it changes.
			if (newText != infoText.text)
			{
				infoText.text = newText;
			}
		}

		public void Select()
		{
			if (_selected) return;
			
			Shader shader = Shader.Find("Standard");
			Color color = new Color(0.6f, 0.6f, 0.6f, 1f);
			foreach (Renderer r in _renderers)
			{
				// Reading Renderer.material gives each renderer its own material instance, so the
				// grey tint does not spread to shared materials.
				r.material.shader = shader;
				r.material.color = color;
			}
			_selected = true;
		}

		public void Unselect()
		{
			if (!_selected) return;
			
			Shader shader = Shader.Find("Mobile/Diffuse");
			foreach (Renderer r in _renderers)
			{
				r.material.shader = shader;
			}
			_selected = false;
		}

		public void AdjustWaresIcon(string buildingType)
		{
			if (waresIcon == null)
			{
				throw new ArgumentException("buildingType = " + buildingType + " doesn't have a waresIcon");
			}
			string w = Models.con.buildings[buildingType].resource;
			double wMax = Models.town.maxProduction[w];
			Wares.BuildingWares bw = Models.wares.buildings[buildingType];
			// Example: with a maximum production of 500, the icon shows only when more than 5
			// wares are waiting.
			waresIcon.SetActive(bw.wares > 0.01 * wMax); //only show if 1% of max is delivered
			waresIcon.AdjustRotation(bw);
			waresIcon.AdjustColor(Models.town.wares[w], Models.town.maxWares[w]);

			// InitializedEvent runs the handler at once if the UI is already initialized;
			// otherwise the tutorial step is queued until then.
			if (GameController.instance.town.gameObject.activeSelf && bw.wares > 0.01 * wMax)
			{
				UiController.InitializedEvent += delegate
				{
					UiController.overlay.feedback.AddTutorialStep(Tutorial.TransferWaresStep()).Show();
				};
			}
		}
		
		public void AdjustTransportIcon(string buildingType, Map.Transport transport)
		{
			if (waresIcon == null)
			{
				throw new ArgumentException("buildingType = " + buildingType + " doesn't have a transportIcon");
			}
			string w = transport.wareType;
			// The icon is visible only while the transport is unloading, coloured by the town's
			// stock of that ware relative to its maximum.
			waresIcon.SetActive(transport.IsUnloading());
			waresIcon.AdjustColor(Models.town.wares[w], Models.town.maxWares[w]);
		}
	}
}
