// Stand-in for the Game scene file, UI part: ResourceHolder, SoundController, SpecialEventsController, the
// UiController with its HUD, overlay (dialog, shop, build, fullscreen windows, feedback) and content window with its
// pages under their tags, and the UI prefabs (feedback notices, logos, list rows).
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using prefabs;
using prefabs.profile;
using scene;
using scene.audio;
using scene.ui;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		// Scene data the building types, units, skins, boosters, ... of the server stand-in's data (data.json).
		public static readonly string[] BuildingTypes = { "church", "casino", "bank", "arms", "car", "cig", "tech" };
		public static readonly string[] Wares = { "money", "arms", "car", "cig", "tech" };
		public static readonly string[] BattleUnitTypes = { "trooper", "assault", "recon", "engineer", "specops", "support" };
		public static readonly string[] DefenseUnitTypes = { "bouncer", "gunner", "sniper" };
		public static readonly string[] Skins = { "default", "gold" };
		public static readonly string[] Boosters = { "powerOffensive", "healthOffensive", "medEvac", "lootBonus", "powerDefensive", "healthDefensive" };

		// The parts other areas of the scene refer to (set while building).
		public static UiController ui;
		public static HeadUpDisplayController hud;
		public static OverlayController overlay;
		public static FeedbackController feedback;
		public static ScreenFader screenFader;
		public static Window window;

		// Logo prefabs, shared by every Logo.
		static GameObject avatarLogoPrefab, simpleLogoPrefab, npcLogoPrefab;

		static IEnumerable<GameObject> BuildUi()
		{
			GameObject resources = Root("ResourceHolder");
			BuildResources(resources.AddComponent<ResourceHolder>());

			GameObject sound = Root("SoundController");
			BuildSound(sound.AddComponent<SoundController>());

			avatarLogoPrefab = Prefab<AvatarLogo>("AvatarLogo").gameObject;
			simpleLogoPrefab = Prefab<SimpleLogo>("SimpleLogo").gameObject;
			npcLogoPrefab = Prefab<NpcLogo>("NpcLogo").gameObject;
			foreach (GameObject l in new[] { avatarLogoPrefab, simpleLogoPrefab, npcLogoPrefab }) l.AddComponent<RectTransform>();

			GameObject uiRoot = Root("UI");
			ui = uiRoot.AddComponent<UiController>();
			screenFader = Make<ScreenFader>("ScreenFader", uiRoot);
			Inactive(screenFader.gameObject); // free until a fade runs (StartAnimation ignores calls while it is active)
			ui._headUpDisplay = hud = BuildHud(Obj("HUD", uiRoot));
			ui._overlay = overlay = BuildOverlay(Obj("Overlay", uiRoot));
			ui._content = Make<ContentController>("Content", uiRoot);
			ui._content.window = window = BuildWindow(Obj("Window", ui._content.gameObject));

			GameObject special = Root("SpecialEventsController");
			var events = special.AddComponent<SpecialEventsController>();
			events.xmasContainer = Inactive(Obj("xmas", hud.main));
			events.xmasRewardIndicator = Obj("xmasRewardIndicator", events.xmasContainer);
			// Tapped through the town's touch handling (a collider tagged xmasEvent, in the town camera's view).
			BoxCollider xmasTap = Make<BoxCollider>("tap", events.xmasContainer, "xmasEvent");
			xmasTap.transform.position = new Vector3(-15, 0, -25);
			xmasTap.size = new Vector3(3, 3, 3);

			return new[] { resources, sound, uiRoot, special };
		}

		static void BuildResources(ResourceHolder r)
		{
			IEnumerable<string> units = BattleUnitTypes.Concat(DefenseUnitTypes);
			r.achievements = Sprites(1, 10);
			r.quests = Sprites(1, 10);
			r.ranks = Sprites(1, 30);
			r.resources = Sprites(Wares);
			r.mapImages = Sprites(0, 10);
			r.buildings = Sprites(BuildingTypes);
			r.buildingIcons = Sprites(BuildingTypes);
			r.units = Sprites(units.SelectMany(u => Skins.Select(s => u + "_" + s)));
			r.unitIcons = Sprites(units);
			r.unitIconsGreen = Sprites(units);
			r.unitIconsRed = Sprites(units);
			r.paymentBgCoins = Sprites(new string[0]);
			r.paymentCoins = Sprites(new string[0]);
			r.boosterIcons = Sprites(Boosters);
			r.logoAdminBackground = Sprites(0, 20);
			r.logoAdminForeground = Sprites(0, 20);
			r.logoAdminMiddle = Sprites(0, 20);
			r.logoGroupBackground = Sprites(0, 20);
			r.logoGroupForeground = Sprites(0, 20);
			r.logoGroupMiddle = Sprites(0, 20);
			r.logoGroupColor = Sprites(0, 20);
			r.logoGroupSmallBackground = Sprites(0, 20);
			r.logoGroupSmallForeground = Sprites(0, 20);
			r.logoGroupSmallMiddle = Sprites(0, 20);
			r.premiumIcons = Sprites(new string[0]);
			r.durationIcons = Sprites(new string[0]);
			r.skinImages = Sprites(Skins);
			r.skinIcons = Sprites(Skins);
			r.groupMemberStatus = Sprites(new[] { "online", "offline", "applicant" });
			r.bikeItems = Sprites(0, 10);
			r.decorationImages = Sprites(0, 10);
			r.avatarBg = Sprites(0, 20);
			r.avatarFrame = Sprites(0, 20);
			r.avatarItems = Sprites(0, 20);
		}

		static void BuildSound(SoundController s)
		{
			s.soundSource = Sources(Make<AudioSource>("sound", s.gameObject), "buttonClick", "windowOpen", "windowClose", "transferWares", "coinsSpent", "newMessage", "feedback", "victory", "defeat");
			s.musicSource = Sources(Make<AudioSource>("music", s.gameObject), "default", "battle");
			s.ambientSource = Sources(Make<AudioSource>("ambient", s.gameObject), "default");
			// Unity offers no public way to create an AudioMixer in script, since mixers exist
			// only as assets made in the editor, while this stub makes a bare mixer in code and
			// assigns it as the sound controller's master.
			s.master = new AudioMixer();
		}

		static AudioSource Sources(AudioSource parent, params string[] names)
		{
			foreach (string n in names) Make<AudioSource>(n, parent.gameObject);
			return parent;
		}

		// ------------------------------------------------------------------ HUD

		static HeadUpDisplayController BuildHud(GameObject go)
		{
			var h = go.AddComponent<HeadUpDisplayController>();
			h.main = Obj("main", go);
			h.battlePlay = Inactive(Obj("battlePlay", go));
			h.battleStart = Inactive(Obj("battleStart", go));
			h.battleDefence = Inactive(Obj("battleDefence", go));
			h.map = Inactive(Obj("map", go));
			h.btnExitTown = Inactive(Obj("btnExitTown", go));
			h.buildingMenu = Fill(Make<BuildingMenu>("buildingMenu", go));
			Inactive(h.buildingMenu.gameObject);
			h.groupBubble = Make<GroupBubble>("groupBubble", h.main);
			h.trainingBubble = Make<TrainingBubble>("trainingBubble", h.main);
			h.menuBubble = Make<MenuBubble>("menuBubble", h.main);
			return h;
		}

		// ------------------------------------------------------------------ overlay

		static OverlayController BuildOverlay(GameObject go)
		{
			var o = go.AddComponent<OverlayController>();

			o.dialog = Make<Dialog>("Dialog", go);
			o.dialog.gameObject.AddComponent<Animator>();
			o.dialog.content = Obj("content", o.dialog.gameObject);
			o.dialog.content.AddComponent<Animator>();
			Inactive(Fill(o.dialog).gameObject);

			o.shop = Make<Shop>("Shop", go);
			o.shop.pages = new List<Page> { Inactive(Obj("shop_coins", o.shop.gameObject, "shop_coins")).AddComponent<Page>() };
			Inactive(o.shop.gameObject);
			o.build = Make<Build>("Build", go);
			o.build.pages = new List<Page>();
			Inactive(o.build.gameObject);

			o.fullscreenWindow = Make<FullscreenWindowController>("Fullscreen", go);
			GameObject fs = o.fullscreenWindow.gameObject;
			o.sectorLiberation = Window<SectorLiberation>(fs, "sectorLiberation");
			o.groupWarResult = Window<GroupWarResult>(fs, "groupWarResult");
			o.battleReport = Window<BattleReport>(fs, "battleReport");
			var profile = Window<ProfilePagesController>(fs, "profile");
			profile.logo = Logo("logo", profile.gameObject);
			var credentials = Window<AddCredentials>(fs, "addCredentials");
			credentials.emailInput.onValueChanged.AddListener(text => credentials.OnEmailInputChanged());
			credentials.buttonText.gameObject.AddComponent<Button>().onClick.AddListener(credentials.OnAddCredentialsClicked);
			foreach (string t in new[] { "enterPin", "updateWarning", "userBlocked", "nameOrLogin", "battleVictory", "battleDefeat" })
				Window<FullscreenWindow>(fs, t);
			o.fullscreenWindow.windows = fs.GetComponentsInChildren<FullscreenWindow>(true).ToList();

			o.feedback = feedback = BuildFeedback(Obj("Feedback", go));
			// The result windows' close buttons move the feedback queue on; the battle report closes through its Close.
			Make<Button>("close", o.sectorLiberation.gameObject).onClick.AddListener(feedback.Next);
			Make<Button>("close", o.groupWarResult.gameObject).onClick.AddListener(feedback.Next);
			Make<Button>("close", o.battleReport.gameObject).onClick.AddListener(o.battleReport.Close);
			o.paymentPopup = Make<PaymentPopup>("PaymentPopup", go);
			return o;
		}

		/// <summary>A fullscreen window: a child of the controller, tagged, starting inactive, its fields set.</summary>
		static T Window<T>(GameObject parent, string tag) where T : FullscreenWindow
		{
			T w = Fill(Make<T>(tag, parent, tag));
			Inactive(w.gameObject);
			return w;
		}

		static FeedbackController BuildFeedback(GameObject go)
		{
			var f = go.AddComponent<FeedbackController>();
			f.underAttackFeedbackPrefab = Prefab<UnderAttackFeedback>("UnderAttackFeedback").gameObject;
			f.messageFeedbackPrefab = Prefab<MessageFeedback>("MessageFeedback").gameObject;
			f.questFeedbackPrefab = Prefab<QuestFeedback>("QuestFeedback").gameObject;
			f.achievementFeedbackPrefab = Prefab<AchievementFeedback>("AchievementFeedback").gameObject;
			f.rankUpFeedbackPrefab = Prefab<RankUpFeedback>("RankUpFeedback").gameObject;
			f.tutorialFeedbackPrefab = Prefab<TutorialFeedback>("TutorialFeedback").gameObject;
			f.razziaFeedbackPrefab = Prefab<RazziaFeedback>("RazziaFeedback").gameObject;
			f.unlockUnitFeedbackPrefab = Prefab<UnlockUnitFeedback>("UnlockUnitFeedback").gameObject;
			f.xmasStarFeedbackPrefab = Prefab<XmasStarFeedback>("XmasStarFeedback").gameObject;
			var xmasReward = Prefab<XmasRewardFeedback>("XmasRewardFeedback");
			// named <class>_<type> of the rewards: boosters, the duration item, avatar items
			xmasReward.sprites = Sprites(Boosters.Select(b => "booster_" + b).Concat(new[] { "duration_production" }).Concat(Enumerable.Range(1, 3).Select(i => "avatar_" + i)));
			f.xmasRewardFeedbackPrefab = xmasReward.gameObject;
			// Notices start inactive: the controller activates each when its turn comes. Each has a "next" button
			// that moves the queue on; the under-attack notice's other button plays the battle.
			foreach (GameObject p in new[] { f.underAttackFeedbackPrefab, f.messageFeedbackPrefab, f.questFeedbackPrefab, f.achievementFeedbackPrefab,
				f.rankUpFeedbackPrefab, f.tutorialFeedbackPrefab, f.razziaFeedbackPrefab, f.unlockUnitFeedbackPrefab, f.xmasStarFeedbackPrefab, f.xmasRewardFeedbackPrefab })
			{
				Inactive(p);
				FillAll(p);
				(p.GetComponent<UnderAttackFeedback>() != null ? p.GetComponent<UnderAttackFeedback>().next : Make<Button>("next", p)).onClick.AddListener(f.Next);
			}
			var underAttack = f.underAttackFeedbackPrefab.GetComponent<UnderAttackFeedback>();
			Make<Button>("showBattle", underAttack.gameObject).onClick.AddListener(underAttack.ShowBattle);
			f.queueContainer = Inactive(Obj("queue", go));
			f.showContainer = Obj("show", go);
			return f;
		}

		/// <summary>A Logo with the shared logo prefabs and its button.</summary>
		public static Logo Logo(string name, GameObject parent)
		{
			Logo l = Make<Logo>(name, parent);
			l.avatarLogoPrefab = avatarLogoPrefab;
			l.simpleLogoPrefab = simpleLogoPrefab;
			l.npcLogoPrefab = npcLogoPrefab;
			l.button = l.gameObject.AddComponent<Button>();
			return l;
		}

		// ------------------------------------------------------------------ content window and pages

		static Window BuildWindow(GameObject go)
		{
			var w = go.AddComponent<Window>();
			w.pages = new List<Page>();
			Inactive(go);
			BuildPages(w);
			return w;
		}

		/// <summary>A top-level page of the window: child, tagged, inactive, registered, its fields set.</summary>
		public static T Page<T>(Window w, string tag) where T : Page
		{
			T p = Fill(Make<T>(tag, w.gameObject, tag));
			Inactive(p.gameObject);
			w.pages.Add(p);
			return p;
		}

		static void BuildPages(Window w)
		{
			foreach (string t in new[] { "news", "battleReports", "xmasEvent" }) Page<Page>(w, t);

			// group: tabs view / create / list
			var group = Page<PageCollection>(w, "group");
			var view = Tab<GroupViewPage>(group, "group.view");
			view.view = GroupView("view", view.gameObject);
			Tab<GroupCreatePage>(group, "group.create");
			var list = Tab<GroupListPage>(group, "group.list");
			list.viewArea = GroupView("viewArea", list.gameObject);
			var groupRow = Prefab<GroupListEntry>("GroupListEntry");
			groupRow.logo = Logo("logo", groupRow.gameObject);
			list.groupListScroller = Scroller<GroupListScroller>(list.gameObject, groupRow.gameObject);

			// rankings: one tab per ranking type
			var rankings = Page<PageCollection>(w, "rankings");
			foreach (string type in new[] { "battle", "hof", "liberation", "town", "group", "groupHof" })
			{
				var page = Tab<RankingsPage>(rankings, "rankings." + type);
				page.rankingType = type;
				page._myRank = RankingEntry(Make<RankingEntry>("myRank", page.gameObject));
				page.rankingScroller = Scroller<RankingScroller>(page.gameObject, RankingEntry(Prefab<RankingEntry>("RankingEntry")).gameObject);
				page._scrollArea = page.rankingScroller.transform.parent.gameObject;
				// The month dropdown shows on the hall-of-fame tabs once a reply names the months; a change reloads.
				Inactive(page._hofMonth.gameObject);
				page._hofMonth.onValueChanged.AddListener(month => page.Refresh());
				Make<Button>("myRange", page.gameObject).onClick.AddListener(page.ToggleMyRange);
			}

			var edit = Page<EditMemberPage>(w, "editMember");
			edit.memberIcon = Logo("memberIcon", edit.gameObject);
			edit.memberBadge = Make<GroupMemberBadge>("memberBadge", edit.gameObject);
			edit.memberBadge.colors = Enumerable.Range(0, 8).Select(i => Color.Lerp(Color.white, Color.black, i / 8f)).ToArray();
			edit.rankToggles = Enumerable.Range(1, 4).Select(rank => { var t = Make<RankToggle>("rank" + rank, edit.gameObject); t.rank = rank; return t; }).ToList();

			var ads = Page<RewardedAdsPage>(w, "rewardedAds");
			var adButton = Prefab<AdButton>("AdButton");
			adButton.gameObject.AddComponent<Button>();
			ads._adButtonPrefab = adButton.gameObject;

			var money = Page<MoneyPage>(w, "money");
			money.moneyInfoPrefab = Prefab<MoneyInfoItem>("MoneyInfoItem").gameObject;

			var ranks = Page<RanksPage>(w, "ranks");
			var rankItem = Prefab<RankItem>("RankItem");
			rankItem.gameObject.AddComponent<Image>();
			ranks.rankPrefab = rankItem.gameObject;
			ranks.progress.maxValue = 100;

			var logoBuilder = Page<LogoBuilderPage>(w, "logoBuilder");
			logoBuilder._preview = Make<SimpleLogo>("preview", logoBuilder._previewLayer);
			logoBuilder._layerSelectors = new[] { "background", "middle", "foreground" }.Select(layer =>
			{
				var selector = Fill(Make<LogoLayerSelector>(layer, logoBuilder._selectorContainer));
				selector._layerName = layer;
				return selector;
			}).ToArray();

			BuildSettings(Page<Page>(w, "settings"));
		}

		/// <summary>
		/// The account rows of the settings page, each button wired to its OnButtonClicked. (The rows that toggle
		/// Settings.SOUND/MUSIC are not in the first commit.)
		/// </summary>
		static void BuildSettings(Page settings)
		{
			var facebook = Fill(Make<FacebookSettingEntity>("facebook", settings.gameObject));
			facebook.buttonColorOn = Color.green;
			facebook.buttonColorOff = Color.white;
			facebook.buttonImage.gameObject.AddComponent<Button>().onClick.AddListener(facebook.OnButtonClicked);
			var play = Fill(Make<PlayAccountSettingEntity>("playAccount", settings.gameObject));
			play.buttonColorOn = Color.green;
			play.buttonColorOff = Color.white;
			play.googlePlayIcon = Sprite("googlePlay");
			play.gameCenterIcon = Sprite("gameCenter");
			play.button.AddComponent<Button>().onClick.AddListener(play.OnButtonClicked);
			var delete = Fill(Make<DeleteAccountSettingEntity>("deleteAccount", settings.gameObject));
			delete.buttonImage.gameObject.AddComponent<Button>().onClick.AddListener(delete.OnButtonClicked);
			var reset = Fill(Make<ResetAccountSettingEntity>("resetAccount", settings.gameObject));
			reset.buttonImage.gameObject.AddComponent<Button>().onClick.AddListener(reset.OnButtonClicked);
		}

		/// <summary>A tab page of a collection (not in the window's list) with its tab button.</summary>
		static T Tab<T>(PageCollection collection, string tag) where T : TabPage
		{
			if (collection.pages == null) { collection.pages = new List<TabPage>(); collection.buttons = new List<TabButton>(); }
			T p = Fill(Make<T>(tag, collection.gameObject, tag));
			Inactive(p.gameObject);
			collection.pages.Add(p);
			var button = Make<TabButton>(tag + ".tab", collection.gameObject);
			button.gameObject.AddComponent<Button>();
			button.gameObject.AddComponent<CanvasGroup>();
			button.background = Make<Image>("background", button.gameObject);
			collection.buttons.Add(button);
			return p;
		}

		/// <summary>A list: the scroller and InfiniteScroll on one object, a ScrollRect on its direct parent.</summary>
		static T Scroller<T>(GameObject page, GameObject row) where T : MonoBehaviour
		{
			GameObject area = Obj("scrollArea", page);
			area.AddComponent<ScrollRect>();
			T scroller = Make<T>("content", area);
			scroller.GetComponent<InfiniteScroll>().itemPrototype = row;
			return scroller;
		}

		static RankingEntry RankingEntry(RankingEntry e)
		{
			e._logo = Logo("logo", e.gameObject);
			e._positionSprites = Sprites(1, 4);
			return e;
		}

		static GroupView GroupView(string name, GameObject parent)
		{
			var v = Make<GroupView>(name, parent);
			v.groupIcon = Logo("groupIcon", v.gameObject);
			var member = Prefab<GroupMember>("GroupMember");
			member.userIcon = Logo("userIcon", member.gameObject);
			v.memberPrefab = member;
			var acv = Prefab<GroupAchievement>("GroupAchievement");
			acv.gameObject.AddComponent<Image>();
			v.acvPrefab = acv;
			return Fill(v);
		}
	}
}
