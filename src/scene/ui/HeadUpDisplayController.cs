/*
 * Heads-up display that switches its panels from a flags value and refreshes its bubbles when
 * user, group or town models change. Show replaces the whole visible set, and Hide subtracts from
 * the last set passed to Show. Model subscriptions are held only while the component is enabled.
 */
using UnityEngine;
using System;
using drataVio.models;

namespace scene.ui
{
	public class HeadUpDisplayController : MonoBehaviour
	{
		public GameObject main;
		public prefabs.BuildingMenu buildingMenu;
		public GameObject battlePlay;
		public GameObject battleStart;
		public GameObject battleDefence;
		public GameObject map;
		public GroupBubble groupBubble;
		public TrainingBubble trainingBubble;
		public MenuBubble menuBubble;
		public GameObject btnExitTown;

		/// <summary>
		/// Values combine bitwise: MAIN | MAP is 1 | 16 = 17 and shows both the main panel and the
		/// map.
		/// </summary>
		[Flags]
		public enum View
		{
			NONE = 0,
			MAIN = 1 << 0,
			PLAY = 1 << 1,
			START = 1 << 2,
			DEFENCE = 1 << 3,
			MAP = 1 << 4,
			EXIT_TOWN = 1 << 5
		}
		
		/// <summary>
		/// Last set passed to Show; Hide works from this value, not from which objects are actually
		/// active.
		/// </summary>
		private View _views = View.MAIN;

		private void OnEnable()
		{
			ChangeEventSource<User>.Changed += OnUserChanged;
			ChangeEventSource<Group>.Changed += OnGroupChanged;
			ChangeEventSource<Town>.Changed += OnTownChanged;
		}
		
		private void OnDisable()
		{
			ChangeEventSource<User>.Changed -= OnUserChanged;
			ChangeEventSource<Group>.Changed -= OnGroupChanged;
			ChangeEventSource<Town>.Changed -= OnTownChanged;
		}

		/* interface */
		public void Show(View viewsToShow)
		{
			// Panels whose bit is missing are deactivated, so this replaces rather than adds.
			_views = viewsToShow;

			main.SetActive((viewsToShow & View.MAIN) == View.MAIN);
			battlePlay.SetActive((viewsToShow & View.PLAY) == View.PLAY);
			battleStart.SetActive((viewsToShow & View.START) == View.START);
			battleDefence.SetActive((viewsToShow & View.DEFENCE) == View.DEFENCE);
			map.SetActive((viewsToShow & View.MAP) == View.MAP);
			btnExitTown.SetActive((viewsToShow & View.EXIT_TOWN) == View.EXIT_TOWN);
		}

		public void Hide(View viewsToHide)
		{
			// Example: with MAIN | MAP visible, Hide(MAP) calls Show(MAIN), leaving only the main
			// panel on.
			Show(_views & ~viewsToHide);
		}

		public void HideAll()
		{
			Show(View.NONE);
		}

		public void ShowBuildingMenu(string type)
		{
			// Whatever Window.IsVisible returns is hidden before the building menu opens.
			prefabs.Window.Hide(prefabs.Window.IsVisible());
			buildingMenu.Show(type);
		}

		public void HideBuildingMenu()
		{
			buildingMenu.Hide();
		}

		/* listeners */

		void OnUserChanged(object sender, ChangedArgs<User> args)
		{
			groupBubble.Refresh();
			menuBubble.Refresh();
		}

		void OnGroupChanged(object sender, ChangedArgs<Group> args)
		{
			groupBubble.Refresh();
		}

		void OnTownChanged(object sender, ChangedArgs<Town> args)
		{
			trainingBubble.Refresh();
		}
	}
}
