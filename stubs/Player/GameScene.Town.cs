// Stand-in for the Game scene file, town part: the GameController root, the town with one building per building type
// (keyed by tag), the town camera (tagged MainCamera), traffic, a walker, the police car, the map and the video ad
// icon. The battle objects are made in GameScene.Battle.cs.
using System.Collections.Generic;
using System.Linq;
using drataVio.map;
using drataVio.town;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		public static GameController game;
		public static TownController town;
		public static CameraController cameraController;

		static IEnumerable<GameObject> BuildTown()
		{
			GameObject root = Root("Game");
			game = root.AddComponent<GameController>();
			game.feedback = feedback;
			game.pvpButton = Inactive(Obj("pvpButton", hud.main));
			game.groupWarCountdown = Inactive(Obj("groupWarCountdown", hud.main));
			game.groupWarStandings = Inactive(Obj("groupWarStandings", hud.main));

			GameObject townGo = Obj("Town", root);
			game.town = town = townGo.AddComponent<TownController>();
			int ignoreLayer = LayerMask.NameToLayer(CameraController.IGNORE_DURING_VISIT_LAYER);

			// the scene holds the camera at local zero under a rig placed at the town view; it pans in the rig's x/y plane
			GameObject rig = Obj("CameraRig", townGo);
			rig.transform.position = CameraController.TOWN.position;
			rig.transform.rotation = CameraController.TOWN.rotation;
			GameObject cam = Obj("TownCamera", rig, "MainCamera");
			cameraController = cam.AddComponent<CameraController>();
			cameraController.camera = cam.AddComponent<Camera>();
			cameraController.camera.fieldOfView = CameraController.TOWN.fieldOfView;
			cameraController.screenFader = screenFader;
			cameraController.boundingBox = Make<BoxCollider>("bounds", townGo);
			cameraController.boundingBox.size = new Vector3(120, 20, 120);
			cameraController.boundingBox.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast"); // taps pass through it
			town.cameraController = cameraController;

			town.buildingList = BuildingTypes.Select((t, i) => Building(townGo, t, i, ignoreLayer)).ToArray();
			MeshRenderer colors = Make<MeshRenderer>("groupColors", townGo);
			colors.sharedMaterials = new[] { Material("individual_color__individual_color"), Material("EXTRAOBJ_ind") };
			town.groupColorMeshRenderers = new[] { colors };
			town.groupPatchMeshRenderer = Make<MeshRenderer>("groupPatch", townGo);
			town.groupPatchMeshRenderer.sharedMaterial = Material("patch");
			town.npcPatchTexture = new Texture2D(4, 4);
			town.townDecorations = new List<TownController.TownDecorationEntity>
			{
				new TownController.TownDecorationEntity { id = 1, go = Inactive(Obj("decoration1", townGo)) }
			};

			// traffic, walker, police car
			var traffic = Make<TrafficController>("Traffic", townGo);
			traffic.minTime = 2;
			traffic.maxTime = 5;
			var car = Prefab<CarController>("Car");
			car.minSpeed = 2;
			car.maxSpeed = 4;
			var police = car.gameObject.AddComponent<PoliceCarBlink>();
			police.redLight = Make<Light>("redLight", car.gameObject);
			police.blueLight = Make<Light>("blueLight", car.gameObject);
			traffic.cars = new[] { car.gameObject };
			GameObject spawn = Obj("spawn", traffic.gameObject);
			spawn.transform.localPosition = new Vector3(-20, 0, 0);
			traffic.spawnPoints = new[] { spawn.transform };

			var walker = Make<Walk>("Walker", townGo);
			walker.gameObject.AddComponent<Rigidbody>();
			walker.Speed = 1;
			walker.Waypoints = new[] { new Vector3(0, 0, 5), new Vector3(5, 0, 5), new Vector3(5, 0, 0) }
				.Select((p, i) => { GameObject w = Obj("waypoint" + i, townGo); w.transform.localPosition = p; return w.transform; }).ToArray();

			// map: inactive at start, its camera and regions
			GameObject mapGo = Inactive(Obj("Map", root));
			game.map = mapGo.AddComponent<MapController>();
			game.map.mapCamera = Obj("MapCamera", mapGo).transform;
			game.map.groupWarRegion = Obj("groupWarRegion", mapGo).transform;
			game.map.iterationRegion = Obj("iterationRegion", mapGo).transform;

			// video ad icon in the HUD (active: it subscribes in Start)
			GameObject videoAd = Obj("videoAdIcon", hud.main);
			videoAd.AddComponent<VideoAdController>();
			var videoAdIcon = videoAd.AddComponent<VideoAdIcon>();
			videoAd.AddComponent<Button>().onClick.AddListener(videoAdIcon.OnClick);

			game.battle = BuildBattle(Obj("Battle", root));
			town.battleController = game.battle;
			return new[] { root };
		}

		/// <summary>
		/// A building: root tagged with its type; built/ruin models (a renderer tagged with the type is tinted on
		/// selection); the tap collider two levels below, tagged building; upgrading icon, level text and wares icon
		/// on the layer hidden during visits.
		/// </summary>
		static BuildingController Building(GameObject townGo, string type, int index, int ignoreLayer)
		{
			GameObject go = Obj(type, townGo, type);
			go.transform.localPosition = new Vector3(index * 6 - 8, 0, -10); // in the town camera's view
			var b = go.AddComponent<BuildingController>();
			b.built = Obj("built", go);
			Make<MeshRenderer>("model", b.built, type);
			b.ruin = Inactive(Obj("ruin", go));
			b.ui = Obj("ui", go);
			BoxCollider collider = Make<BoxCollider>("collider", Obj("x", go), "building");
			collider.size = new Vector3(4, 4, 4);
			b.upgradingIcon = Make<Image>("upgradingIcon", b.ui);
			b.upgradingIcon.gameObject.layer = ignoreLayer;
			b.infoText = Make<Text>("infoText", b.ui);
			b.infoText.gameObject.layer = ignoreLayer;
			b.waresIcon = Make<WaresIcon>("waresIcon", b.ui, "waresIcon");
			b.waresIcon.gameObject.layer = ignoreLayer;
			b.waresIcon.transform.localPosition = new Vector3(0, 5, 0); // floats above the building
			b.waresIcon.gameObject.AddComponent<BoxCollider>();
			b.waresIcon.icon = Make<Image>("icon", b.waresIcon.gameObject);
			b.waresIcon.fill = Make<Image>("fill", b.waresIcon.gameObject);
			Inactive(b.waresIcon.gameObject);
			return b;
		}

		static Material Material(string name)
		{
			return new Material(Shader.Find("Standard")) { name = name };
		}
	}
}
