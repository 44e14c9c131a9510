/*
 * Drives the town scene. It keys building controllers by their tags and, while enabled, refreshes
 * buildings, ware and transport icons, group colours and decorations from model change events.
 * Short taps that miss UI are raycast to select a building, open a wares icon or show an event
 * window; a miss clears the selection and menus. VisitTown enters visit mode, which skips most
 * model updates and all taps, hides a camera layer and shows another profile's town or an NPC
 * town. ExitTown leaves visit mode, sometimes after a one-second delay, and ResetTownVisit replays
 * the current models through the handlers to restore the player's own town.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using scene;
using UnityEngine;
using UnityEngine.Analytics;

namespace drataVio.town {
	public class TownController : MonoBehaviour {
		
		public CameraController cameraController;
		public battle.BattleController battleController;
		public BuildingController[] buildingList;
		
		/// <summary>
		/// Keyed by the number after the first dot in a group's image name; ShowAsGroupTown throws
		/// for a number outside 1 to 8.
		/// </summary>
		private static readonly Dictionary<int, Color> _groupColors = new Dictionary<int, Color> {
			{1, new Color32(74, 74, 74, 255)},
			{2, new Color32(68, 100, 163, 255)},
			{3, new Color32(43, 123, 73, 255)},
			{4, new Color32(142, 142, 142, 255)},
			{5, new Color32(241, 108, 224, 255)},
			{6, new Color32(210, 74, 74, 255)},
			{7, new Color32(255, 255, 255, 255)},
			{8, new Color32(255, 200, 0, 255)}
		};
		
		public MeshRenderer[] groupColorMeshRenderers;
		public MeshRenderer groupPatchMeshRenderer;
		public Texture2D npcPatchTexture;
		
		/// <summary>
		/// Each decoration object is shown only when the displayed profile's townDecorations
		/// contains its id.
		/// </summary>
		[System.Serializable]
		public sealed class TownDecorationEntity
		{
			public int id;
			public GameObject go;
		}
		
		public List<TownDecorationEntity> townDecorations;

		/// <summary>
		/// Filled in Awake from each building's tag; two buildings with the same tag make Add
		/// throw.
		/// </summary>
		private Dictionary<string, BuildingController> _buildings;
		
		private bool visitMode;

		private Vector2 _touchStartPos;

		/// <summary>
		/// Maps a transport's ware type to a building key. An unlisted type yields null from
		/// StringDictionary, and indexing _buildings with null throws.
		/// </summary>
		private static readonly StringDictionary WARETYPE_TO_SHOP = new StringDictionary {
			{"arms", "arms"},
			{"car", "car"},
			{"cig", "cig"},
			{"tech", "tech"}
		};

		/// <summary>
		/// Makes the TownShown analytics event go out once per component lifetime.
		/// </summary>
		private bool _analytics;

		/// <summary>
		/// Visit callbacks, each cleared after it runs once.
		/// </summary>
		private ExitTownDelegate _exitTownDelegate;
		public delegate void ExitTownDelegate();
		
		private ResetTownVisitDelegate _resetTownVisitDelegate;
		public delegate void ResetTownVisitDelegate();

		private void Awake () {
			
			_buildings = new Dictionary<string, BuildingController>();
			
			foreach (BuildingController building in buildingList) {
				
				_buildings.Add(building.tag, building);
				
			}

		}

		/// <summary>
		/// Records where the first touch began; on later frames, when Utilities.IsNonUIClick is
		/// true, the touch is handled as a tap.
		/// </summary>
		private void Update () {
			
			if (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began) {
				
				_touchStartPos = Input.GetTouch (0).position;

			} else {
				
				if (Utilities.IsNonUIClick()) {
					
					// Taps that moved 100 or more pixels are ignored. For example, (200,300) to
					// (260,380) is exactly 100 and is ignored.
					if (Vector2.Distance(_touchStartPos, Input.GetTouch(0).position) < 100) {

						ProcessTouch (Input.GetTouch (0).position);
						
					}
					
				}
				
			}
			
		}

		private void OnEnable() {
			
			// Subscribed only while enabled, so a disabled town ignores model changes.
			ChangeEventSource<Town>.Changed += OnTownChanged;
			ChangeEventSource<Wares>.Changed += OnWaresChanged;
			ChangeEventSource<Map>.Changed += OnMapChanged;
			ChangeEventSource<Group>.Changed += OnGroupChanged;
			ChangeEventSource<User>.Changed += OnUserChanged;

		}

		private void OnDisable() {
			
			ChangeEventSource<Town>.Changed -= OnTownChanged;
			ChangeEventSource<Wares>.Changed -= OnWaresChanged;
			ChangeEventSource<Map>.Changed -= OnMapChanged;
			ChangeEventSource<Group>.Changed -= OnGroupChanged;
			ChangeEventSource<User>.Changed -= OnUserChanged;
			
		}

		private void OnTownChanged(object sender, ChangedArgs<Town> args) {

			if (!_analytics) {
				
				// The flag is set before the visit-mode check, so the event is sent even when the
				// first change arrives during a visit.
				_analytics = true;
				Analytics.CustomEvent("TownShown", new Dictionary<string, object> {
					{ "userID", Models.user.userID }
				});
				
			}
			
			if (visitMode)
				return;
			
			// RefreshDisplay indexes the new building data by every controller key, so a town
			// model that lacks a key throws.
			RefreshDisplay(args.Now.buildings);
			
		}
		
		private void RefreshDisplay(Dictionary<string, Town.Building> buildings) {
			
			foreach (KeyValuePair<string, BuildingController> item in _buildings) {
				
				item.Value.SetData(buildings[item.Key]);
				
			}

		}

		private void OnWaresChanged(object sender, ChangedArgs<Wares> args) {
			
			if (visitMode)
				return;

			// Only buildings that appear both in the wares model and in _buildings get their icon
			// adjusted.
			foreach (string building in args.Now.buildings.Keys) {

				BuildingController bc;
				if (_buildings.TryGetValue(building, out bc)) {
				
					bc.AdjustWaresIcon(building);
				
				}

			}
			
		}

		private void OnGroupChanged(object sender, ChangedArgs<Group> args) {

			if (visitMode)
				return;
			
			// Reads the global user and group models rather than the event arguments.
			if (Models.user.hasGroup) {
				
				ShowAsGroupTown(Models.group);
				
			} else {
			
				ShowAsNeutralTown();
			
			}
			
		}

		private void OnUserChanged(object sender, ChangedArgs<User> args) {

			if (visitMode)
				return;
			
			DecorateTown(args.Now);
			
		}

		/// <summary>
		/// Has no visit-mode check, so transport icons keep updating during a visit.
		/// </summary>
		private void OnMapChanged(object sender, ChangedArgs<Map> args) {

			foreach (var item in args.Now.transports.Values) {

				var type = WARETYPE_TO_SHOP[item.wareType];
				
				_buildings[type].AdjustTransportIcon(type, item);

			}

		}

		private void ProcessTouch (Vector2 pos) {
			
			if (visitMode)
				return;

			Ray ray = Camera.main.ScreenPointToRay(pos);
			RaycastHit hit;

			if (Physics.Raycast(ray, out hit, 100)) {

				if (hit.transform.CompareTag("building")) {
					
					// The tagged collider sits two levels below the building root, whose tag is
					// the dictionary key.
					var building = hit.transform.parent.parent.tag;
					
					SelectBuilding(building);
					scene.ui.UiController.headUpDisplay.ShowBuildingMenu(building);
				
				} else if (hit.transform.CompareTag("waresIcon")) {
					
					hit.transform.GetComponent<WaresIcon>().OnClick(pos);

				} else if (hit.transform.CompareTag("xmasEvent")) {
					
					prefabs.Window.Show(hit.transform.tag);
					
				}

			} else {

				scene.ui.UiController.headUpDisplay.HideBuildingMenu();
				prefabs.Window.Hide(prefabs.Window.IsVisible());
				
				UnselectAllBuildings();
				
			}
			
		}

		/// <summary>
		/// Keys are unique, so at most one building ends up selected and all others are unselected.
		/// </summary>
		private void SelectBuilding (string type) {
			
			foreach (KeyValuePair <string, BuildingController> item in _buildings) {
				
				if (item.Key == type) {
					
					item.Value.Select ();
					
				} else {
					
					item.Value.Unselect ();
					
				}
				
			}
			
		}

		private void UnselectAllBuildings() {
			
			foreach (BuildingController building in _buildings.Values) {
				
				building.Unselect ();
				
			}
			
		}

		/// <summary>
		/// A null profile shows an NPC town. Otherwise the group decides between the group and
		/// neutral styles, and each building gets a flag for whether the profile has built it.
		/// </summary>
		public void VisitTown(IUserProfileable profile = null, ExitTownDelegate exitTownDelegate = null, ResetTownVisitDelegate resetTownVisitDelegate = null) {

			_exitTownDelegate = exitTownDelegate;
			_resetTownVisitDelegate = resetTownVisitDelegate;
			
			visitMode = true;
			
			cameraController.IgnoreLayer(CameraController.IGNORE_DURING_VISIT_LAYER);

			if (profile == null) {
				
				ShowAsNpcTown();
				
			} else {

				if (profile.group == null) {
					
					ShowAsNeutralTown();
					
				} else {
					
					ShowAsGroupTown(profile.group);
					
				}
				
				foreach (KeyValuePair<string,BuildingController> item in _buildings) {

					item.Value.SetSimple(profile.builtBuildings.Contains(item.Key));

				}
				
			}

			// A null profile hides every decoration.
			DecorateTown(profile);
			
			scene.ui.UiController.headUpDisplay.HideBuildingMenu();
			prefabs.Window.Hide(prefabs.Window.IsVisible());
			
			UnselectAllBuildings();
			
		}

		/// <summary>
		/// With an exit callback, it runs that callback once and delays ResetTownVisit by one
		/// second through a name-based Invoke; without one, it resets at once.
		/// </summary>
		public void ExitTown() {

			if (_exitTownDelegate != null) {
				
				_exitTownDelegate();
				_exitTownDelegate = null;

				Invoke("ResetTownVisit", 1);

			} else {

				ResetTownVisit();
				
			}
			
		}

		private void ResetTownVisit() {

			visitMode = false;
			
			if (_resetTownVisitDelegate != null) {
				
				_resetTownVisitDelegate();
				_resetTownVisitDelegate = null;
				
			}
			cameraController.UnignoreLayer(CameraController.IGNORE_DURING_VISIT_LAYER);

			// Clears visitMode first so these replays, with a null sender and a null previous
			// value, pass the handlers' visit checks.
			OnTownChanged(null, new ChangedArgs<Town>(null, Models.town));
			OnWaresChanged(null, new ChangedArgs<Wares>(null, Models.wares));
			OnMapChanged(null, new ChangedArgs<Map>(null, Models.map));
			OnGroupChanged(null, new ChangedArgs<Group>(null, Models.group));
			OnUserChanged(null, new ChangedArgs<User>(null, Models.user));
			
		}
		
		private void DecorateTown(IUserProfileable profile = null) {
			
			foreach (var item in townDecorations) {
				
				item.go.SetActive(profile != null && profile.townDecorations.Contains(item.id));
				
			}
			
		}
		
		/// <summary>
		/// Colours the group-coloured materials gold and shows the patch with the NPC texture under
		/// an unlit transparent shader.
		/// </summary>
		private void ShowAsNpcTown() {
			Color gold = new Color32(220, 181, 41, 255);
			foreach (MeshRenderer mr in groupColorMeshRenderers) {
				foreach (Material material in mr.materials) {
					// The same two materials that take the group colour, so a later restore recolours them all.
					if (material.name == "individual_color__individual_color (Instance)" || material.name == "EXTRAOBJ_ind (Instance)") {
						material.color = gold;
					}
				}
			}

			groupPatchMeshRenderer.gameObject.SetActive(true);
			Material m = groupPatchMeshRenderer.material;
			
			m.shader = Shader.Find("Unlit/Transparent");
			m.mainTexture = npcPatchTexture;
		}

		/// <summary>
		/// The colour applies at once. The patch is set up only when
		/// ResourceHolder.LoadResourceEvent fires, and its texture arrives in a further
		/// GroupHelpers callback; each call adds another handler.
		/// </summary>
		private void ShowAsGroupTown(IGroupProfile group) {
			string[] patchId = group.image.Split('.');
			int intId = int.Parse(patchId[1]);

			Color groupColor = _groupColors[intId];
			foreach (MeshRenderer mr in groupColorMeshRenderers) {
				foreach (Material material in mr.materials) {
					if (material.name == "individual_color__individual_color (Instance)" || material.name == "EXTRAOBJ_ind (Instance)") {
						material.color = groupColor;
					}
				}
			}

			
			ResourceHolder.LoadResourceEvent += resources => {
				
				groupPatchMeshRenderer.SetActive(true);
				Material mat = groupPatchMeshRenderer.material;
				
				GroupHelpers.GetGroupPatchTexture2D(group, texture => {
					
					mat.shader = Shader.Find("Unlit/Transparent");
					mat.mainTexture = texture;
					
				});
				
			};
		}
		
		private void ShowAsNeutralTown() {

			Color greyColor = new Color32(196, 196, 196, 255);

			foreach (MeshRenderer mr in groupColorMeshRenderers) {

				foreach (Material material in mr.materials) {
					
					if (material.name == "individual_color__individual_color (Instance)" || material.name == "EXTRAOBJ_ind (Instance)") {
						
						// The neutral style also swaps the shader on these materials and hides the
						// patch.
						material.shader = Shader.Find("Unlit/Transparent Color");
						material.color = greyColor;
						
					}
				}
				
			}

			groupPatchMeshRenderer.gameObject.SetActive(false);

		}

	}
}
