/*
 * Keeps one persistent set of inspector-assigned sprite arrays and turns each array into a lookup
 * dictionary keyed by sprite name, either as a string or parsed as an integer. The logo sets are
 * then grouped into a nested table by style and layer. Other code gets the holder through
 * LoadResourceEvent. Its handlers run immediately once loading has finished; before that they are
 * queued until OnEnable completes, then run once and dropped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace scene
{
    public class ResourceHolder : MonoBehaviour
    {
        public delegate void SpriteHelperDelegate(Sprite sprite);

        public delegate void LoadResourceDelegate(ResourceHolder resources);
        private static LoadResourceDelegate _loadResource;
        /// <summary>
        /// A handler added after loading is invoked at once and never stored, so removing it later
        /// has no effect. Remove only affects handlers still waiting in the queue.
        /// </summary>
        public static event LoadResourceDelegate LoadResourceEvent
        {
            add
            {
                // Runs the handler at once only if an instance has woken and finished OnEnable.
                // Otherwise the handler waits in _loadResource.
                if (_instance != null && _instance._loaded) value(_instance);
                else _loadResource += value;
            }
            remove
            {
                _loadResource -= value;
            }
        }

        public Sprite[] achievements;
        /// <summary>
        /// Each Named dictionary is null until OnEnable fills it from the array above it, and it is
        /// replaced by a new dictionary on every enable.
        /// </summary>
        public Dictionary<int, Sprite> achievementsNamed;
        public Sprite[] quests;
        public Dictionary<int, Sprite> questsNamed;
        public Sprite[] ranks;
        public Dictionary<int, Sprite> ranksNamed;
        public Sprite[] resources;
        public Dictionary<string, Sprite> resourcesNamed;
        public Sprite[] mapImages;
        public Dictionary<int, Sprite> mapImagesNamed;
        public Sprite[] buildings;
        public Dictionary<string, Sprite> buildingsNamed;
        public Sprite[] buildingIcons;
        public Dictionary<string, Sprite> buildingIconsNamed;
        public Sprite[] units;
        public Dictionary<string, Sprite> unitsNamed;
        public Sprite[] unitIcons;
        public Dictionary<string, Sprite> unitIconsNamed;
        public Sprite[] unitIconsGreen;
        public Dictionary<string, Sprite> unitIconsGreenNamed;
        public Sprite[] unitIconsRed;
        public Dictionary<string, Sprite> unitIconsRedNamed;
        public Sprite[] paymentBgCoins;
        public Dictionary<string, Sprite> paymentBgCoinsNamed;
        public Sprite[] paymentCoins;
        public Dictionary<string, Sprite> paymentCoinsNamed;
        public Sprite[] boosterIcons;
        public Dictionary<string, Sprite> boosterIconsNamed;
        public Sprite[] logoAdminBackground;
        public Dictionary<int, Sprite> logoAdminBackgroundNamed;
        public Sprite[] logoAdminForeground;
        public Dictionary<int, Sprite> logoAdminForegroundNamed;
        public Sprite[] logoAdminMiddle;
        public Dictionary<int, Sprite> logoAdminMiddleNamed;
        public Sprite[] logoGroupBackground;
        public Dictionary<int, Sprite> logoGroupBackgroundNamed;
        public Sprite[] logoGroupForeground;
        public Dictionary<int, Sprite> logoGroupForegroundNamed;
        public Sprite[] logoGroupMiddle;
        public Dictionary<int, Sprite> logoGroupMiddleNamed;
        public Sprite[] logoGroupColor;
        public Dictionary<int, Sprite> logoGroupColorNamed;
        public Sprite[] logoGroupSmallBackground;
        public Dictionary<int, Sprite> logoGroupSmallBackgroundNamed;
        public Sprite[] logoGroupSmallForeground;
        public Dictionary<int, Sprite> logoGroupSmallForegroundNamed;
        public Sprite[] logoGroupSmallMiddle;
        public Dictionary<int, Sprite> logoGroupSmallMiddleNamed;
        public Sprite[] premiumIcons;
        public Dictionary<string, Sprite> premiumIconsNamed;
        public Sprite[] durationIcons;
        public Dictionary<string, Sprite> durationIconsNamed;
        public Sprite[] skinImages;
        public Dictionary<string, Sprite> skinImagesNamed;
        public Sprite[] skinIcons;
        public Dictionary<string, Sprite> skinIconsNamed;
        /// <summary>
        /// groupMemberStatus gets no dictionary and is not translated, so it can only be read by
        /// index.
        /// </summary>
        public Sprite[] groupMemberStatus;
        /// <summary>
        /// Keyed by style, then layer, then numeric id, for example logos["group"]["middle"][3].
        /// Built by PrepareLogos.
        /// </summary>
        public Dictionary<string, Dictionary<string, Dictionary<int, Sprite>>> logos;

        public Sprite[] bikeItems;
        public Dictionary<int, Sprite> bikeItemsNamed;

        public Sprite[] decorationImages;
        public Dictionary<int, Sprite> decorationImagesNamed;

        public Sprite[] avatarBg;
        public Dictionary<int, Sprite> avatarBgNamed;
        public Sprite[] avatarFrame;
        public Dictionary<int, Sprite> avatarFrameNamed;
        public Sprite[] avatarItems;
        public Dictionary<int, Sprite> avatarItemsNamed;

        private static ResourceHolder _instance;
        /// <summary>
        /// Becomes true after the first completed OnEnable, and nothing here resets it.
        /// </summary>
        private bool _loaded;

        private void Awake()
        {
            // Keeps the holder across scene loads, so later scenes keep using this instance.
            DontDestroyOnLoad(this);
            _instance = this;
        }

        private void OnEnable()
        {
            // A null array, a duplicate name or, for integer tables, a non-numeric name throws
            // here. That stops the rest of OnEnable, leaving _loaded false and queued handlers
            // still waiting.
            TranslateSprites(achievements, ref achievementsNamed);
            TranslateSprites(quests, ref questsNamed);
            TranslateSprites(ranks, ref ranksNamed);
            TranslateSprites(resources, ref resourcesNamed);
            TranslateSprites(mapImages, ref mapImagesNamed);
            TranslateSprites(buildings, ref buildingsNamed);
            TranslateSprites(buildingIcons, ref buildingIconsNamed);
            TranslateSprites(units, ref unitsNamed);
            TranslateSprites(unitIcons, ref unitIconsNamed);
            TranslateSprites(unitIconsGreen, ref unitIconsGreenNamed);
            TranslateSprites(unitIconsRed, ref unitIconsRedNamed);
            TranslateSprites(paymentBgCoins, ref paymentBgCoinsNamed);
            TranslateSprites(paymentCoins, ref paymentCoinsNamed);
            TranslateSprites(boosterIcons, ref boosterIconsNamed);
            TranslateSprites(logoAdminBackground, ref logoAdminBackgroundNamed);
            TranslateSprites(logoAdminMiddle, ref logoAdminMiddleNamed);
            TranslateSprites(logoAdminForeground, ref logoAdminForegroundNamed);
            TranslateSprites(logoGroupBackground, ref logoGroupBackgroundNamed);
            TranslateSprites(logoGroupMiddle, ref logoGroupMiddleNamed);
            TranslateSprites(logoGroupForeground, ref logoGroupForegroundNamed);
            TranslateSprites(logoGroupSmallBackground, ref logoGroupSmallBackgroundNamed);
            TranslateSprites(logoGroupSmallMiddle, ref logoGroupSmallMiddleNamed);
            TranslateSprites(logoGroupSmallForeground, ref logoGroupSmallForegroundNamed);
            TranslateSprites(logoGroupColor, ref logoGroupColorNamed);
            TranslateSprites(premiumIcons, ref premiumIconsNamed);
            TranslateSprites(durationIcons, ref durationIconsNamed);
            TranslateSprites(skinImages, ref skinImagesNamed);
            TranslateSprites(skinIcons, ref skinIconsNamed);
            TranslateSprites(bikeItems, ref bikeItemsNamed);
            TranslateSprites(decorationImages, ref decorationImagesNamed);
            TranslateSprites(avatarBg, ref avatarBgNamed);
            TranslateSprites(avatarFrame, ref avatarFrameNamed);
            TranslateSprites(avatarItems, ref avatarItemsNamed);

            // Must come after the translations. PrepareLogos stores references to the Named
            // dictionaries, and TranslateSprites replaces them with new objects, so an earlier
            // call would capture stale or null tables.
            PrepareLogos();

            _loaded = true;
            // Queued handlers run once with the instance. Each is then removed from the invocation
            // list, leaving the queue empty for later enables.
            if (_loadResource != null)
            {
                _loadResource(_instance);
                foreach (var del in _loadResource.GetInvocationList())
                    _loadResource -= (LoadResourceDelegate)del;
            }
        }

        private void PrepareLogos()
        {
            // groupBuilder shares the group background set and uses the color set for both
            // foreground and middle, so those two layers draw from the same sprites.
            logos = new Dictionary<string, Dictionary<string, Dictionary<int, Sprite>>>
            {
                {"admin", new Dictionary<string, Dictionary<int,Sprite>>{
                    {"background", logoAdminBackgroundNamed},
                    {"foreground", logoAdminForegroundNamed},
                    {"middle", logoAdminMiddleNamed}
                } },
                {"group", new Dictionary<string, Dictionary<int, Sprite> > {
                    {"background", logoGroupBackgroundNamed},
                    {"foreground", logoGroupForegroundNamed},
                    {"middle", logoGroupMiddleNamed}
                } },
                {"groupBuilder", new Dictionary<string, Dictionary<int, Sprite>>{
                    {"background", logoGroupBackgroundNamed},
                    {"foreground", logoGroupColorNamed},
                    {"middle", logoGroupColorNamed}
                }}
            };
        }

        private static void TranslateSprites(Sprite[] origin, ref Dictionary<string, Sprite> target)
        {
            // Capacity equals the array length. Dictionary.Add throws if two sprites share a name.
            target = new Dictionary<string, Sprite>(origin.Length);
            foreach (Sprite sprite in origin) target.Add(sprite.name, sprite);
        }

        private static void TranslateSprites(Sprite[] origin, ref Dictionary<int, Sprite> target)
        {
            target = new Dictionary<int, Sprite>(origin.Length);
            // Sprite names must be integer text. A sprite named "12" is stored under key 12, while
            // a name like "12a" makes int.Parse throw.
            foreach (Sprite sprite in origin) target.Add(int.Parse(sprite.name), sprite);
        }
    }
}
