/*
 * Game constants are parsed by Newtonsoft.Json into nested item classes and keyed tables, then
 * saved to and read back from one file through FileSerializer. Sprite properties marked JsonIgnore
 * read ResourceHolder's tables at once through FromResources. The GetIcon and GetSkinnedImage
 * methods hand a callback to ResourceHolder.LoadResourceEvent instead of returning a sprite.
 * Titles and descriptions build i18n keys from a type or ID and fill placeholders through
 * Models.i18n.Get. Unit unlocks compare against Models.user.rank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using Newtonsoft.Json;
using scene;
using UnityEngine;

namespace drataVio.models {
/// <summary>
/// Game constants ("con"), cached in a file so a start can use the last download. Sprites are not
/// sent; they are looked up by name in ResourceHolder's tables.
/// </summary>
public sealed class Constants {
        private const string FILE_NAME = "con.data";

        public sealed class Building {
                public string type;
                public string resource;
                /// <summary>
                /// "class" is a C# keyword, so the JSON member of that name is mapped onto clazz.
                /// </summary>
                [JsonProperty("class")]
                public string clazz;

                /// <summary>
                /// JsonIgnore keeps this getter-only sprite out of both the cached file and
                /// parsing; it is looked up again on every read.
                /// </summary>
                [JsonIgnore]
                public Sprite iconTransparent { get { return FromResources(r => r.buildingIconsNamed[type]); } }
        }

        public sealed class Unit {
                public string type;
                /// <summary>
                /// The player rank from which the unit can be used.
                /// </summary>
                public int rank;

                [JsonIgnore]
                public Sprite typeIcon { get { return FromResources(r => r.unitIconsNamed[type]); } }

                public bool IsUnlocked() {
                        // A unit whose rank equals the player's rank is already usable: unit rank
                        // 5 against user rank 5 gives true.
                        return Models.user.rank >= rank;
                }

                public string GetTitle() {
                        // For type "thug" the key is "unit.thug.name"; when no text exists for it,
                        // Localization.Get returns that key itself.
                        return Models.i18n.Get(string.Format("unit.{0}.name", type));
                }

                /// <summary>
                /// The unit's image in the given skin, named type_skin (e.g. "thug_default").
                /// </summary>
                public void GetSkinnedImage(SkinItem skin, ResourceHolder.SpriteHelperDelegate callback) {
                        // The handler stays subscribed, so the callback gets the sprite whenever
                        // the event calls it, not before this method returns. The lookup name
                        // joins type and skin.type with an underscore.
                        ResourceHolder.LoadResourceEvent += r => callback(r.unitsNamed[type + "_" + skin.type]);
                }
        }

        public sealed class UnitPosition {
                public int position;
                public int effectValue;
        }

        public sealed class BoosterItem {
                public string type;
                public int coin;

                [JsonIgnore]
                public Sprite icon { get { return FromResources(r => r.boosterIconsNamed[type]); } }
        }

        public sealed class DurationItem {
                public int coin;
        }

        public sealed class PremiumItem {
                public int coin;
        }

        public sealed class SkinItem {
                public string type;
                public int coin;
        }

        public sealed class TownDecoration {
        }

        public sealed class AvatarItem {
                public string name;
                public string sex;
                public int price;
        }

        public sealed class BikeItem {
                public int price;
        }

        public sealed class TradeWare {
                public double average;
        }

        public sealed class Game {
                public int videoCoins;
                public int sectorChangeCoins;
                public int duelChangeCoins;
        }

        /// <summary>
        /// Quest levels count from 1; rewards[0] is the reward of level 1.
        /// </summary>
        public sealed class Quest {
                public int questID;
                public int acvID;
                public List<int> rewards;

                public void GetIcon(ResourceHolder.SpriteHelperDelegate callback) {
                        // As in GetSkinnedImage, the handler is left on the event, and the sprite
                        // arrives only through the callback.
                        ResourceHolder.LoadResourceEvent += r => callback(r.questsNamed[questID]);
                }

                public string GetTitle(int level) {
                        // Get replaces "{level}" in the looked-up text with the level passed in;
                        // any other placeholders stay as written.
                        return Models.i18n.Get(string.Format("quest.{0}.title", questID), "level", level);
                }

                public string GetDescription(int required) {
                        return Models.i18n.Get(string.Format("quest.{0}.description", questID), "required", required);
                }

                public int GetReward(int level) {
                        // Level 3 reads rewards[2]. A level below 1 or above rewards.Count throws
                        // ArgumentOutOfRangeException.
                        return rewards[level - 1];
                }
        }

        /// <summary>
        /// Rewards and scores are listed per stage from index 0 (stage 1).
        /// </summary>
        public sealed class Achievement {
                public int acvID;
                public List<int> rewards;
                public List<int> scores;

                public void GetIcon(ResourceHolder.SpriteHelperDelegate callback) {
                        ResourceHolder.LoadResourceEvent += r => callback(r.achievementsNamed[acvID]);
                }

                public string GetTitle() {
                        return Models.i18n.Get(string.Format("achievement.{0}.title", acvID));
                }

                public string GetDescription(int stage) {
                        return Models.i18n.Get(string.Format("achievement.{0}.description", acvID), "stage", stage);
                }

                public int GetReward(int stageIndex) {
                        // Unlike Quest levels, stageIndex counts from 0 and is used as it stands,
                        // so stage 1 is index 0.
                        return rewards[stageIndex];
                }

                public int GetScore(int stageIndex) {
                        return scores[stageIndex];
                }

                public string GetScoreText(int stageIndex) {
                        // "N0" groups thousands in the current culture and shows no decimals:
                        // 12500 becomes "12,500" under en-US.
                        return GetScore(stageIndex).ToString("N0");
                }
        }

        public int version;
        public Dictionary<string, Building> buildings;
        public Dictionary<int, Quest> quests;
        public Dictionary<int, Achievement> achievements;
        /// <summary>
        /// Ascending rank point thresholds; index 0 is rank 1.
        /// </summary>
        public List<int> ranks;
        public List<Unit> battleUnits;
        public List<Unit> defenseUnits;
        public Dictionary<string, string> defenseUnit2battleUnit;
        public List<UnitPosition> battlePositions;
        public List<UnitPosition> defensePositions;
        public Dictionary<string, BoosterItem> boosterItems;
        public Dictionary<string, DurationItem> durationItems;
        public Dictionary<string, PremiumItem> premiumItems;
        public Dictionary<string, SkinItem> skinItems;
        public Dictionary<int, TownDecoration> townDecorations;
        public Dictionary<int, AvatarItem> avatarItems;
        public Dictionary<int, BikeItem> bikeItems;
        public Dictionary<string, TradeWare> tradeWares;
        public Game game;

        /// <summary>
        /// Battle and defense units by type.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, Unit> units { get { return battleUnits.Concat(defenseUnits).ToDictionary(u => u.type); } }

        /// <summary>
        /// Online, offline and applicant icons (0, 1, 2).
        /// </summary>
        [JsonIgnore]
        public Sprite[] groupMemberStatusIcons { get { return FromResources(r => r.groupMemberStatus); } }

        /// <summary>
        /// The cached copy, or an empty one (version 0) when no file exists yet.
        /// </summary>
        public static Constants TryReadFromFile() {
                // The fallback instance leaves every list, every dictionary and game null. Readers
                // such as units therefore fail until a downloaded copy replaces it.
                return new FileSerializer<Constants>().Load(FILE_NAME) ?? new Constants();
        }

        public void SaveToFile() {
                // The written file is what TryReadFromFile loads on the next start.
                new FileSerializer<Constants>().Save(FILE_NAME, this);
        }

        public Sprite GetRankSprite(int rank) {
                // Returns null while ResourceHolder's tables are not built yet, like every
                // FromResources read.
                return FromResources(r => r.ranksNamed[rank]);
        }

        /// <summary>
        /// Reads from ResourceHolder's tables; null while they are not built yet.
        /// </summary>
        private static TValue FromResources<TValue>(Func<ResourceHolder, TValue> select) where TValue : class {
                TValue value = null;
                // The lambda captures value, so a handler call during the add writes the sprite
                // straight into the local that is returned.
                ResourceHolder.LoadResourceDelegate read = r => value = select(r);
                // Subscribing is the only way to reach the holder here. The value stays null
                // unless the add itself invokes the handler.
                ResourceHolder.LoadResourceEvent += read;
                // Removing the handler at once stops any later event from running select after the
                // value has already been returned.
                ResourceHolder.LoadResourceEvent -= read;
                return value;
        }
}
}
