// Stand-in for the Game scene file, battle part: the BattleController with its three views (play, start, defence;
// inactive at start), their positions, name plates and boosters, the unit and unit UI prefabs, and the window pages
// of the battle (pvpDetails, battleStartUnit, battleDefenseUnit).
using System.Collections.Generic;
using System.Linq;
using battle;
using battle.defense;
using battle.start;
using drataVio.battle;
using drataVio.battle.play;
using prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		public static BattleController battleController;

		static BattleController BuildBattle(GameObject go)
		{
			var b = battleController = go.AddComponent<BattleController>();
			b.townController = town;
			b.worldCamera = cameraController.camera;
			b.unitsContainer = Obj("units", go);
			b.attackerSpawnPoint = Obj("attackerSpawn", go);
			b.attackerSpawnPoint.transform.localPosition = new Vector3(-10, 0, 0);
			b.defenderSpawnPoint = Obj("defenderSpawn", go);
			b.defenderSpawnPoint.transform.localPosition = new Vector3(10, 0, 0);
			b.unitPrefabs = BattleUnitTypes.Select(t => UnitPrefab("unit_" + t)).ToArray();
			b.unitNpcPrefabs = BattleUnitTypes.Select(t => UnitPrefab("npcUnit_" + t)).ToArray();

			UnitUiController attackerUi = UnitUiPrefab("unitUiAttacker"), defenderUi = UnitUiPrefab("unitUiDefender");

			var play = b.battlePlay = Make<BattlePlayController>("battlePlay", go);
			play.battleController = b;
			play.attackerNamePlate = NamePlate("attackerNamePlate", play.gameObject);
			play.defenderNamePlate = NamePlate("defenderNamePlate", play.gameObject);
			play.attackerSpawnPoint = b.attackerSpawnPoint.transform;
			play.defenderSpawnPoint = b.defenderSpawnPoint.transform;
			play.attackerPositions = Positions<PositionController>(play.gameObject, "attacker", 3, -1);
			play.defenderPositions = Positions<PositionController>(play.gameObject, "defender", 3, 1);
			play.unitUiAttackerPrefab = attackerUi;
			play.unitUiDefenderPrefab = defenderUi;

			var start = b.battleStart = Make<BattleStartController>("battleStart", go);
			start.battleController = b;
			start.startButton = Make<Button>("startButton", start.gameObject);
			start.startButton.onClick.AddListener(start.OnStartButtonClicked);
			start.booster = Booster(start.gameObject, "powerOffensive", "healthOffensive", "medEvac", "lootBonus");
			start.opponentNamePlate = NamePlate("opponentNamePlate", start.gameObject);
			start.ownNamePlate = NamePlate("ownNamePlate", start.gameObject);
			start.attackerSpawnPoint = b.attackerSpawnPoint.transform;
			start.defenderSpawnPoint = b.defenderSpawnPoint.transform;
			start.attackerPositions = Positions<StartPositionController>(start.gameObject, "attacker", 3, -1);
			start.defenderPositions = Positions<PositionController>(start.gameObject, "defender", 3, 1);
			start.unitUiAttackerPrefab = attackerUi;
			start.unitUiDefenderPrefab = defenderUi;

			var defense = b.battleDefense = Make<BattleDefenseController>("battleDefense", go);
			defense.battleController = b;
			defense.spawnPoint = b.defenderSpawnPoint.transform;
			defense.positions = Positions<DefensePositionController>(defense.gameObject, "defense", 3, 1);
			defense.defaultShootAtPoint = b.attackerSpawnPoint.transform;
			defense.ownNamePlate = NamePlate("ownNamePlate", defense.gameObject);
			defense.saveButton = Make<Button>("saveButton", defense.gameObject);
			defense.saveButton.onClick.AddListener(defense.OnSaveButtonClicked);
			defense.saveStateImage = Obj("saveState", defense.gameObject);
			defense.booster = Booster(defense.gameObject, "powerDefensive", "healthDefensive");
			defense.unitUiDefenderPrefab = defenderUi;

			foreach (MonoBehaviour view in new MonoBehaviour[] { play, start, defense }) Inactive(view.gameObject);

			// window pages of the battle
			var pvp = Page<PvPDetailsPage>(window, "pvpDetails");
			pvp.logo = Logo("logo", pvp.gameObject);
			Fill(pvp);
			Make<Button>("attackButton", pvp.gameObject).onClick.AddListener(pvp.OnAttackButtonClicked);
			UnitPage(Page<BattleStartUnitPage>(window, "battleStartUnit"));
			UnitPage(Page<BattleDefenseUnitPage>(window, "battleDefenseUnit"));
			return b;
		}

		static void UnitPage(UnitPage page)
		{
			page.unitButtonPrefab = Prefab<Button>("unitButton").gameObject;
			page.unitButtonPrefab.AddComponent<Image>();
			Make<Button>("submitButton", page.gameObject).onClick.AddListener(page.Submit);
		}

		/// <summary>A unit: UnitController and its Animator on the root, shadow, UI container, agent, sounds, mesh.</summary>
		static GameObject UnitPrefab(string name)
		{
			var u = Prefab<UnitController>(name);
			u.animator = u.gameObject.AddComponent<Animator>();
			u.navMeshAgent = u.gameObject.AddComponent<NavMeshAgent>();
			u.shadow = Obj("shadow", u.gameObject);
			u.uiContainer = Obj("ui", u.gameObject);
			u.shootingAudioSource = Make<AudioSource>("shooting", u.gameObject);
			u.runAudioSource = Make<AudioSource>("run", u.gameObject);
			u.runAudioSource.loop = true;
			u.deadAudioSource = Make<AudioSource>("dead", u.gameObject);
			u.meshRenderer = Make<SkinnedMeshRenderer>("mesh", u.gameObject);
			u.meshRenderer.sharedMaterials = new[] { Material("body"), Material("CLANpatch") };
			return u.gameObject;
		}

		static UnitUiController UnitUiPrefab(string name)
		{
			var ui = Prefab<UnitUiController>(name);
			ui.gameObject.AddComponent<RectTransform>();
			var damage = Prefab<UnitUiDamage>(name + "Damage");
			damage.gameObject.AddComponent<CanvasGroup>();
			damage.animator = damage.gameObject.AddComponent<Animator>();
			Fill(damage);
			ui.damagePrefab = damage.gameObject;
			ui.ownIconColor = Color.green;
			ui.opponentIconColor = Color.red;
			Fill(ui);
			ui.skinIconSmall.gameObject.SetActive(false);
			ui.skinIconFull.gameObject.SetActive(false);
			return ui;
		}

		static BattlePartyOverlayController NamePlate(string name, GameObject parent)
		{
			var p = Make<BattlePartyOverlayController>(name, parent);
			p.attackerIcon = Sprite("attacker");
			p.defenderIcon = Sprite("defender");
			p.boosterContainer = Obj("boosters", p.gameObject).transform;
			for (int i = 0; i < 4; i++) Make<Image>("booster" + i, p.boosterContainer.gameObject);
			p.logo = Logo("logo", p.gameObject);
			return Fill(p);
		}

		/// <summary>Positions tagged battlePosition with a collider, in a row on the given side.</summary>
		static T[] Positions<T>(GameObject parent, string name, int count, int side) where T : PositionController
		{
			return Enumerable.Range(0, count).Select(i =>
			{
				T p = Make<T>(name + "Position" + i, parent, "battlePosition");
				p.transform.localPosition = new Vector3(side * 5, 0, i * 3 - 3);
				p.gameObject.AddComponent<BoxCollider>();
				return Fill(p);
			}).ToArray();
		}

		static BoosterController Booster(GameObject parent, params string[] types)
		{
			var b = Make<BoosterController>("booster", parent);
			b.boosterTypes = types;
			b.images = types.Select((t, i) =>
			{
				Image image = Make<Image>(t, b.gameObject);
				int index = i;
				image.gameObject.AddComponent<Button>().onClick.AddListener(() => b.ToggleBooster(index));
				return image;
			}).ToArray();
			return b;
		}
	}
}
