/*
 * Loads Texture2D assets for monsters, card skins, rune parts, card icons and UI screens, trying
 * BundleManager first and falling back to Resources. A single instance holds all state; the
 * private instance getter creates it lazily once Core.expansionLoaded is set, and the static
 * methods forward to underscore-prefixed instance methods. Monster and rune textures sit in
 * size-bounded lists kept oldest first. Every hit or load moves an entry to the end, and a full
 * list drops its front entry. UI textures are cached per TextureClass dictionary and card icons by
 * name. The unload methods clear these, then ask Unity to unload unused assets.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using RalteZa;

namespace ResourcesManager
{
    public class TextureLoader : MonoBehaviour
    {
        /// <summary>
        /// Lazily created singleton; stays null until the instance getter finds
        /// Core.expansionLoaded true.
        /// </summary>
        private static TextureLoader _instance;
        /// <summary>
        /// Overwritten by _Init with 15 on low-end devices or 30 otherwise; bounds each of the
        /// three slot lists separately.
        /// </summary>
        private int _cacheSize = 10;

        [Serializable]
        public class Slot
        {
            public Texture2D _texture = null;
            public int _monsterId;

            public Slot(int monsterId, Texture2D texture)
            {
                this._monsterId = monsterId;
                this._texture = texture;
            }

            public Texture2D texture
            {
                get
                {
                    return _texture;
                }
            }

            public int monsterId
            {
                get
                {
                    return _monsterId;
                }
            }

            /// <summary>
            /// Any exception from Resources.UnloadAsset is swallowed, so the reference below is
            /// nulled in every case.
            /// </summary>
            public void Clear()
            {
                try
                {
                    Resources.UnloadAsset(this._texture);
                }
                catch (Exception)
                {
                }
                this._texture = null;
            }
        }

        /// <summary>
        /// Monster and skin cache, oldest entry at index 0 and most recently used at the end;
        /// _AddToCache rebuilds it on each call.
        /// </summary>
        public List<Slot> _cachedSlots = new List<Slot>();
        /// <summary>
        /// Rune cache shared by stone, level, race, equipment and material textures; their
        /// file-name prefixes differ, so keys from the different loaders do not collide.
        /// </summary>
        public List<RuneSlot> _cachedRuneSlots = new List<RuneSlot>();
        /// <summary>
        /// Rune essence cache, kept apart from _cachedRuneSlots but bounded by the same _cacheSize.
        /// </summary>
        public List<RuneSlot> _cachedRuneEssenceSlots = new List<RuneSlot>();

        /// <summary>
        /// Cache entry keyed by a rune or rune essence file name; Clear behaves as in Slot.
        /// </summary>
        public class RuneSlot
        {
            public Texture2D _texture = null;
            public string _runeFileName = null;

            public RuneSlot(string runeFileName, Texture2D texture)
            {
                this._runeFileName = runeFileName;
                this._texture = texture;
            }

            public Texture2D texture
            {
                get
                {
                    return _texture;
                }
            }

            public string runeFileName
            {
                get
                {
                    return _runeFileName;
                }
            }

            public void Clear()
            {
                try
                {
                    Resources.UnloadAsset(this._texture);
                }
                catch (Exception)
                {
                }
                this._texture = null;
            }
        }

        /// <summary>
        /// Creates the instance on first access and runs _Init on it. While Core.expansionLoaded is
        /// false and no instance exists yet, it returns null, which UnloadCardIconMaterials checks
        /// for.
        /// </summary>
        private static TextureLoader instance
        {
            get
            {
                if (_instance == null && Core.expansionLoaded)
                {
                    _instance = Common.CreateObject<TextureLoader>("[ResourcesManager.TextureLoader]");
                    _instance._Init();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Hands the bundle form of the monster texture path to BundleManager.Preload; nothing is
        /// added to _cachedSlots and the instance is not touched.
        /// </summary>
        public static void Preload(int monsterId)
        {
            BundleManager.Preload(_GetResourcesName(monsterId, true));
        }

        /// <summary>
        /// Maps each id to its bundle path in order, duplicates included, and preloads them all in
        /// one call.
        /// </summary>
        public static void Preload(List<int> monsterIds)
        {
            List<string> monsterAssetNames = new List<string>(
                from monsterId in monsterIds
                select _GetResourcesName(monsterId, true)
            );

            BundleManager.Preload(monsterAssetNames);
        }

        public static Texture2D Load(Monster monster)
        {
            return Load(monster.monsterId);
        }

        /// <summary>
        /// Both branches key _cachedSlots by an int, so a skin texture id and a monster id with the
        /// same number share one cache slot.
        /// </summary>
        public static Texture2D Load(Card card)
        {
            //If the card is an ingredient, the card image will be the monster image, no skin.
            if (card.isIngredient)
                return Load(card.monsterId);

            int textureId = card.skinTextureId;
            return Load(textureId);
        }

        /// <summary>
        /// Goes through the cache, then the bundle, then Resources, via _Load.
        /// </summary>
        public static Texture2D Load(int id)
        {
            return instance._Load(id);
        }

        /// <summary>
        /// Not cached: each call asks BundleManager for the bundle path and, on null, Resources for
        /// the non-bundle path.
        /// </summary>
        public static Texture2D LoadMiscTexture(string name)
        {
            Texture2D loadTexture = BundleManager.LoadMainAsset<Texture2D>(Common.GetPath.MiscBundleTexture(name, false));
            if (loadTexture == null)
            {
                string assetPath = Common.GetPath.MiscBundleTexture(name,false);
                loadTexture = Resources.Load(assetPath, typeof(Texture2D)) as Texture2D;
            }

            return loadTexture;
        }

        /// <summary>
        /// Builds the key from two-digit zero-padded numbers, e.g. runeType 3 and element 1 give
        /// stone03_01; values of 100 or more print all their digits.
        /// </summary>
        public static Texture2D LoadRuneStone(Rune rune)
        {
            string runeFileName = "stone" + string.Format("{0:00}", (int)rune.runeType) + "_" + string.Format("{0:00}", (int)rune.element);
            // Rune loaders go through the lazy getter, so the instance is created on first use.
            return instance._LoadRune(runeFileName);
        }

        /// <summary>
        /// Same pattern with the star count, e.g. runeType 2 and star 5 give level02_05.
        /// </summary>
        public static Texture2D LoadRuneLevel(Rune rune)
        {
            string runeFileName = "level" + string.Format("{0:00}", (int)rune.runeType) + "_" + string.Format("{0:00}", rune.star);
            return instance._LoadRune(runeFileName);
        }

        /// <summary>
        /// Keyed only by race, e.g. raceType 7 gives race07.
        /// </summary>
        public static Texture2D LoadRuneRace(Rune rune)
        {
            string runeFileName = "race" + string.Format("{0:00}", (int)rune.raceType);
            return instance._LoadRune(runeFileName);
        }

        /// <summary>
        /// Logs the built name, then loads through the equipment path builders while still using
        /// the shared rune cache.
        /// </summary>
        public static Texture2D LoadRuneEquipment(Rune rune)
        {
            string runeFileName = "runeEquipment_" + string.Format("{0:00}", rune.runeEquipmentType);
            Debug.Log(runeFileName);
            return instance._LoadRuneEquipment(runeFileName);
        }

        /// <summary>
        /// Keyed only by rune type, e.g. runeType 4 gives runeMaterial_04.
        /// </summary>
        public static Texture2D LoadRuneMaterial(Rune rune)
        {
            string runeFileName = "runeMaterial_" + string.Format("{0:00}", (int)rune.runeType);
            return instance._LoadRuneMaterial(runeFileName);
        }

        /// <summary>
        /// The middle segment is always _00, so only rarity selects the texture: rare 2 gives
        /// runeEssence02_00_off.
        /// </summary>
        public static Texture2D LoadRuneEssenceOff(RuneEssence essence)
        {
            string runeFileName = "runeEssence" + string.Format("{0:00}", essence.rare) + "_00" + "_off";
            return instance._LoadRuneEssence(runeFileName);
        }

        /// <summary>
        /// The on variant of the same rarity-keyed name, e.g. runeEssence02_00_on.
        /// </summary>
        public static Texture2D LoadRuneEssenceOn(RuneEssence essence)
        {
            string runeFileName = "runeEssence" + string.Format("{0:00}", essence.rare) + "_00" + "_on";
            return instance._LoadRuneEssence(runeFileName);
        }

        /// <summary>
        /// The fullGlow variant, e.g. rare 1 gives runeEssence01_00_fullGlow.
        /// </summary>
        public static Texture2D LoadRuneEssenceFullGlow(RuneEssence essence)
        {
            string runeFileName = "runeEssence" + string.Format("{0:00}", essence.rare) + "_00" + "_fullGlow";
            return instance._LoadRuneEssence(runeFileName);
        }

        /// <summary>
        /// Empties the monster, rune and rune essence caches and unloads each texture; the card
        /// icon and UI dictionaries are left as they are.
        /// </summary>
        public static void Reset()
        {
            instance._Reset();
        }

        /// <summary>
        /// On a freshly created instance _cardIconList holds nothing, so the icon unload and reload
        /// loops find no entries; the sprite-list clear and Resources.UnloadUnusedAssets still run.
        /// </summary>
        private void _Init()
        {
            _cacheSize = (Native.SystemInformation.IsLowEndDevice) ? 15 : 30;
            _cachedSlots = new List<Slot>();
            _UnloadCardIconMaterials();
            _ReloadCardIconSprite(false);
        }

        private void _Reset()
        {
            // Each slot is cleared before its list is emptied, so its texture is unloaded and not
            // only forgotten.
            _cachedSlots.ForEach((slot) => slot.Clear());
            _cachedSlots.Clear();
            _cachedRuneSlots.ForEach((runeslot) => runeslot.Clear());
            _cachedRuneSlots.Clear();
            _cachedRuneEssenceSlots.ForEach((runeslot) => runeslot.Clear());
            _cachedRuneEssenceSlots.Clear();
        }

        /// <summary>
        /// Lookup order is cache, bundle, Resources. A cache hit is also passed to
        /// _AddRuneTextureToCache, which moves the entry to the end so recently used names survive
        /// eviction longest. When all three fail it returns null and caches nothing.
        /// </summary>
        private Texture2D _LoadRune(string runeFileName)
        {
            Texture2D texture = _LoadRuneTextureFromCache(runeFileName);
            if (texture != null)
                return _AddRuneTextureToCache(runeFileName, texture);

            texture = _LoadRuneTextureFromBundle(runeFileName);
            if (texture != null)
                return _AddRuneTextureToCache(runeFileName, texture);

            texture = _LoadRuneTextureFromResources(runeFileName);
            if (texture != null)
                return _AddRuneTextureToCache(runeFileName, texture);

            return null;
        }

        /// <summary>
        /// Same three steps as _LoadRune, run against _cachedRuneEssenceSlots and the essence
        /// paths.
        /// </summary>
        private Texture2D _LoadRuneEssence(string runeEssenceFileName)
        {
            Texture2D texture = _LoadRuneEssenceTextureFromCache(runeEssenceFileName);
            if (texture != null)
                return _AddRuneEssenceTextureToCache(runeEssenceFileName, texture);

            texture = _LoadRuneEssenceTextureFromBundle(runeEssenceFileName);
            if (texture != null)
                return _AddRuneEssenceTextureToCache(runeEssenceFileName, texture);

            texture = _LoadRuneEssenceTextureFromResources(runeEssenceFileName);
            if (texture != null)
                return _AddRuneEssenceTextureToCache(runeEssenceFileName, texture);

            return null;
        }

        /// <summary>
        /// Differs from _LoadRune only in the bundle and Resources paths; entries share
        /// _cachedRuneSlots and its capacity with stones, levels and races.
        /// </summary>
        private Texture2D _LoadRuneEquipment(string equipFileName)
        {
            Texture2D texture = _LoadRuneTextureFromCache(equipFileName);
            if (texture != null)
                return _AddRuneTextureToCache(equipFileName, texture);

            texture = _LoadRuneEquipmentTextureFromBundle(equipFileName);
            if (texture != null)
                return _AddRuneTextureToCache(equipFileName, texture);

            texture = _LoadRuneEquipmentTextureFromResources(equipFileName);
            if (texture != null)
                return _AddRuneTextureToCache(equipFileName, texture);

            return null;
        }

        /// <summary>
        /// Like _LoadRuneEquipment but with the material paths; also stored in _cachedRuneSlots.
        /// </summary>
        private Texture2D _LoadRuneMaterial(string equipFileName)
        {
            Texture2D texture = _LoadRuneTextureFromCache(equipFileName);
            if (texture != null)
                return _AddRuneTextureToCache(equipFileName, texture);

            texture = _LoadRuneMaterialTextureFromBundle(equipFileName);
            if (texture != null)
                return _AddRuneTextureToCache(equipFileName, texture);

            texture = _LoadRuneMaterialTextureFromResources(equipFileName);
            if (texture != null)
                return _AddRuneTextureToCache(equipFileName, texture);

            return null;
        }

        /// <summary>
        /// Passing true asks Common.GetPath.RuneTexture for the bundle form of the path; the
        /// Resources variant below passes false.
        /// </summary>
        public Texture2D _LoadRuneTextureFromBundle(string runeFileName)
        {
            return BundleManager.LoadMainAsset<Texture2D>(Common.GetPath.RuneTexture(runeFileName, true));
        }

        public Texture2D _LoadRuneTextureFromResources(string runeFileName)
        {
            string assetPath = Common.GetPath.RuneTexture(runeFileName, false);
            return Resources.Load(assetPath, typeof(Texture2D)) as Texture2D;
        }

        /// <summary>
        /// A linear scan; because every add first removes any slot with the same name, at most one
        /// slot matches.
        /// </summary>
        public Texture2D _LoadRuneTextureFromCache(string runeFileName)
        {
            List<RuneSlot> slots = new List<RuneSlot>(
                from slot in _cachedRuneSlots
                where slot.runeFileName.Equals(runeFileName)
                select slot
            );

            if (slots.Count > 0) return slots.First().texture;

            return null;
        }

        public Texture2D _LoadRuneEssenceTextureFromCache(string runeEssenceFileName)
        {
            List<RuneSlot> slots = new List<RuneSlot>(
                from slot in _cachedRuneEssenceSlots
                where slot.runeFileName.Equals(runeEssenceFileName)
                select slot
            );

            if (slots.Count > 0) return slots.First().texture;

            return null;
        }

        public Texture2D _LoadRuneEssenceTextureFromBundle(string runeEssenceFileName)
        {
            return BundleManager.LoadMainAsset<Texture2D>(Common.GetPath.RuneEssenceTexture(runeEssenceFileName, true));
        }

        public Texture2D _LoadRuneEssenceTextureFromResources(string runeEssenceFileName)
        {
            string assetPath = Common.GetPath.RuneEssenceTexture(runeEssenceFileName, false);
            return Resources.Load(assetPath, typeof(Texture2D)) as Texture2D;
        }

        public Texture2D _LoadRuneEquipmentTextureFromBundle(string equipFileName)
        {
            return BundleManager.LoadMainAsset<Texture2D>(Common.GetPath.RuneEquipmentTexture(equipFileName, true));
        }

        public Texture2D _LoadRuneEquipmentTextureFromResources(string equipFileName)
        {
            string assetPath = Common.GetPath.RuneEquipmentTexture(equipFileName, false);
            return Resources.Load(assetPath, typeof(Texture2D)) as Texture2D;
        }

        public Texture2D _LoadRuneMaterialTextureFromBundle(string equipFileName)
        {
            return BundleManager.LoadMainAsset<Texture2D>(Common.GetPath.RuneMaterialTexture(equipFileName, true));
        }

        public Texture2D _LoadRuneMaterialTextureFromResources(string equipFileName)
        {
            string assetPath = Common.GetPath.RuneMaterialTexture(equipFileName, false);
            return Resources.Load(assetPath, typeof(Texture2D)) as Texture2D;
        }

        /// <summary>
        /// With _cacheSize 15 and a full list, adding a name stored mid-list still evicts the front
        /// entry. The filter then drops the old slot, leaving 14 before the add and 15 after. When
        /// the front slot itself holds the name it is not evicted, because Clear would unload the
        /// texture about to be returned. A slot with the same name can exist only after a cache
        /// hit, so it is dropped without Clear. A null texture leaves the cache unchanged.
        /// </summary>
        public Texture2D _AddRuneTextureToCache(string runeFileName, Texture2D texture)
        {
            if (texture != null)
            {
                // When full, the oldest entry at index 0 is unloaded before adding, unless it
                // holds the incoming name.
                if (_cachedRuneSlots.Count >= _cacheSize && _cachedRuneSlots[0].runeFileName != runeFileName)
                {
                    _cachedRuneSlots[0].Clear();
                    _cachedRuneSlots.RemoveAt(0);
                }

                // Rebuilt as a new list; any slot with the same name is left out, so the new slot
                // added next is the only one for that name and sits at the end.
                _cachedRuneSlots = new List<RuneSlot>(
                    from Slot in _cachedRuneSlots
                    where Slot.runeFileName != runeFileName
                    select Slot
                );
                _cachedRuneSlots.Add(new RuneSlot(runeFileName, texture));
            }

            return texture;
        }

        /// <summary>
        /// Same eviction and move-to-end rules as _AddRuneTextureToCache, applied to the essence
        /// list.
        /// </summary>
        public Texture2D _AddRuneEssenceTextureToCache(string runeEssenceFileName, Texture2D texture)
        {
            if (texture != null)
            {
                if (_cachedRuneEssenceSlots.Count >= _cacheSize && _cachedRuneEssenceSlots[0].runeFileName != runeEssenceFileName)
                {
                    _cachedRuneEssenceSlots[0].Clear();
                    _cachedRuneEssenceSlots.RemoveAt(0);
                }

                _cachedRuneEssenceSlots = new List<RuneSlot>(
                    from Slot in _cachedRuneEssenceSlots
                    where Slot.runeFileName != runeEssenceFileName
                    select Slot
                );
                _cachedRuneEssenceSlots.Add(new RuneSlot(runeEssenceFileName, texture));
            }

            return texture;
        }

        /// <summary>
        /// Same cache, bundle, Resources order as the rune loaders; returns null without caching
        /// when all three fail.
        /// </summary>
        public Texture2D _Load(int id)
        {
            Texture2D texture = _LoadFromCache(id);
            if (texture != null)
                return _AddToCache(id, texture);

            texture = _LoadFromBundle(id);
            if (texture != null)
                return _AddToCache(id, texture);

            texture = _LoadFromResources(id);
            if (texture != null)
                return _AddToCache(id, texture);

            return null;
        }

        /// <summary>
        /// At most one slot matches, since _AddToCache removes earlier slots with the same id.
        /// </summary>
        public Texture2D _LoadFromCache(int id)
        {
            List<Slot> slots = new List<Slot>(
                from slot in _cachedSlots
                where slot.monsterId == id
                select slot
            );

            if (slots.Count > 0) return slots.First().texture;

            return null;
        }

        /// <summary>
        /// Falls back to the Resources path on its own when the bundle lookup returns null.
        /// </summary>
        public Texture2D _LoadFromBundle(int id)
        {
            Texture2D loadTexture = BundleManager.LoadMainAsset<Texture2D>(_GetResourcesName(id, true));
            if (loadTexture == null)
            {
                loadTexture = Resources.Load(_GetResourcesName(id), typeof(Texture2D)) as Texture2D;
            }
            return loadTexture;
        }
        public Texture2D _LoadFromResources(int id)
        {
            return Resources.Load(_GetResourcesName(id), typeof(Texture2D)) as Texture2D;
        }

        /// <summary>
        /// isBundle defaults to false, which gives the Resources form of the path; bundle lookups
        /// and Preload pass true.
        /// </summary>
        private static string _GetResourcesName(int monsterId, bool isBundle = false)
        {
            return Common.GetPath.MonsterTexture(monsterId, isBundle);
        }

        /// <summary>
        /// Example with _cacheSize 30 and 30 slots: a cache hit for id 12 stored at index 5 removes
        /// the front slot, then the filter removes 12's old slot. The add leaves 29 slots with 12
        /// last. The old slot is not cleared, because its texture is the one being returned.
        /// </summary>
        public Texture2D _AddToCache(int id, Texture2D texture)
        {
            if (texture != null)
            {
                // With a full cache, the oldest slot is evicted first unless it holds the
                // incoming id.
                if (_cachedSlots.Count >= _cacheSize && _cachedSlots[0].monsterId != id)
                {
                    _cachedSlots[0].Clear();
                    _cachedSlots.RemoveAt(0);
                }

                _cachedSlots = new List<Slot>(
                    from Slot in _cachedSlots
                    where Slot.monsterId != id
                    select Slot
                );
                _cachedSlots.Add(new Slot(id, texture));
            }

            return texture;
        }

        #region Card Icon
        /// <summary>
        /// Card icon textures keyed by name; unbounded and untouched by Reset.
        /// </summary>
        public Dictionary<string, Texture2D> loadedCardIcons = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Registered CardIcon objects by identifier, walked by the reload and unload methods.
        /// </summary>
        private Dictionary<string, CardIcon> _cardIconList = new Dictionary<string, CardIcon>();

        public static Texture2D LoadCardIconSprite(string textureName)
        {
            return instance._LoadCardIconSprite(textureName);
        }

        /// <summary>
        /// There is no Resources fallback. A null load is returned without being stored, so the
        /// next call tries the bundle again.
        /// </summary>
        private Texture2D _LoadCardIconSprite(string textureName)
        {
            // Entries whose texture has been destroyed read as null and fall through to reload;
            // the existing key is then overwritten.
            if (loadedCardIcons.ContainsKey(textureName) && loadedCardIcons[textureName] != null)
            {
                return loadedCardIcons[textureName];
            }

            Texture2D loadTexture = BundleManager.LoadMainAsset<Texture2D>(Common.GetPath.MonsterIcons(textureName, true));
            if (loadTexture != null)
            {
                loadedCardIcons[textureName] = loadTexture;
            }
            return loadTexture;
        }

        /// <summary>
        /// Null icons are ignored before the instance is touched.
        /// </summary>
        public static void AddCardIcon(CardIcon cardIcon)
        {
            if (cardIcon == null)
            {
                return;
            }

            instance._AddCardIcon(cardIcon);
        }

        public static void ReloadCardIconSprite(bool forceMode = false)
        {
            instance._ReloadCardIconSprite(forceMode);
        }

        /// <summary>
        /// The first icon registered under an identifier is kept; later ones with the same
        /// identifier are ignored.
        /// </summary>
        private void _AddCardIcon(CardIcon cardIcon)
        {
            if (!_cardIconList.ContainsKey(cardIcon.identifier))
                _cardIconList.Add(cardIcon.identifier, cardIcon);
        }

        /// <summary>
        /// Walks a copy of the keys and removes null entries only after the walk, since removing
        /// from a dictionary while enumerating its keys throws. Each live icon gets SetIconSprite
        /// with forceMode.
        /// </summary>
        private void _ReloadCardIconSprite(bool forceMode)
        {
            List<string> keyToRemove = new List<string>();
            new List<string>(_cardIconList.Keys).ForEach((identifier) => {
                if (_cardIconList[identifier] == null)
                {
                    keyToRemove.Add(identifier);
                    return;
                }
                _cardIconList[identifier].SetIconSprite(forceMode); });
            keyToRemove.ForEach(identifier => _cardIconList.Remove(identifier));
        }

        /// <summary>
        /// hadDefineSymbols picks between two routines that differ only in the Watchdog log line.
        /// When the instance is null, nothing is unloaded and a message is logged.
        /// </summary>
        public static void UnloadCardIconMaterials(bool hadDefineSymbols = true)
        {
            if (instance != null)
            {
                if (hadDefineSymbols)
                    instance._UnloadCardIconMaterials();
                else
                    instance._UnloadCardIconMaterials2();
            }
            else
            {
                Debug.Log("Instance is null");
            }
        }

        /// <summary>
        /// Marks every registered icon as needing sprite setup again and empties the sprite
        /// controller's cached list. Then it asks Unity to unload assets that are no longer
        /// referenced.
        /// </summary>
        private void _UnloadCardIconMaterials()
        {
            Watchdog.LogTextureLoader("Unload Monster Icon Materials");
            new List<string>(_cardIconList.Keys).ForEach((identifier) =>
            {
                if (_cardIconList[identifier] != null)
                {
                    _cardIconList[identifier]._setupSpriteDone = false;
                }
            });
            SpriteController.Instance.ClearCachedSpriteList();
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Same steps as _UnloadCardIconMaterials, without the Watchdog log.
        /// </summary>
        private void _UnloadCardIconMaterials2()
        {
            new List<string>(_cardIconList.Keys).ForEach((identifier) =>
            {
                if (_cardIconList[identifier] != null)
                {
                    _cardIconList[identifier]._setupSpriteDone = false;
                }
            });
            SpriteController.Instance.ClearCachedSpriteList();
            Resources.UnloadUnusedAssets();
        }
        #endregion

        #region UITexture
        /// <summary>
        /// Selects the per-screen dictionary used by the UI texture cache. None, PVE and COUNT have
        /// no dictionary, so textures loaded under them are not cached. COUNT is also the loop
        /// bound in _UnloadAllUITextureSprite.
        /// </summary>
        public enum TextureClass
        {
            None,
            GuildExhibit,
            StoryTimeLine,
            StoryList,
            WorldMap,
            Guild,
            Muitlplay,
            PVE,
            Persistent,
            Arena,
            COUNT
        }

        /// <summary>
        /// One cache per TextureClass, mapped by _GetLoadedDict; entries leave only through the
        /// unload methods or a forced reload.
        /// </summary>
        public Dictionary<string, Texture2D> loadedExhibitBoard = new Dictionary<string, Texture2D>();
        public Dictionary<string, Texture2D> loadedStoryTexture = new Dictionary<string, Texture2D>();
        public Dictionary<string, Texture2D> loadedStoryPanel = new Dictionary<string, Texture2D>();    
        public Dictionary<string, Texture2D> loadedWorldMap = new Dictionary<string, Texture2D>();
        public Dictionary<string, Texture2D> guildTexture = new Dictionary<string, Texture2D>();
        public Dictionary<string, Texture2D> loadedMultiplay = new Dictionary<string, Texture2D>();
        public Dictionary<string, Texture2D> loadedPersistent = new Dictionary<string, Texture2D>();
        public Dictionary<string, Texture2D> loadedArena = new Dictionary<string, Texture2D>();

        public static Texture2D LoadUITextureSprite(string textureName, TextureClass textureClass = TextureClass.None, bool isForceUpdate = false)
        {
            return instance._LoadUITextureSprite(textureName, textureClass, isForceUpdate);
        }

        /// <summary>
        /// A forced update drops the cached entry first so the texture is fetched again; the
        /// dropped texture is not unloaded here. Lookup is bundle path, then Resources path. A
        /// result is stored only when it is non-null and the class has a dictionary.
        /// </summary>
        private Texture2D _LoadUITextureSprite(string textureName, TextureClass textureClass, bool isForceUpdate = false)        
        {
            Dictionary<string, Texture2D> loadedDict = _GetLoadedDict(textureClass);
            if (isForceUpdate && loadedDict != null && loadedDict.ContainsKey(textureName))
            {
                loadedDict.Remove(textureName);
            }
            if (loadedDict != null && loadedDict.ContainsKey(textureName) && loadedDict[textureName] != null)
            {           
                return loadedDict[textureName];
            }

            Texture2D loadTexture = BundleManager.LoadMainAsset<Texture2D>(Common.GetPath.UITexture(textureName, true));
            if (loadTexture == null)
            {
                loadTexture = Resources.Load(Common.GetPath.UITexture(textureName,false), typeof(Texture2D)) as Texture2D;
            }
            if(loadTexture != null && loadedDict != null)
                loadedDict[textureName] = loadTexture;

            return loadTexture;
        }

        public static void UnloadUITextureSprite(TextureClass textureClass)
        {
            instance._UnloadUITextureSprite(textureClass);
        }

        /// <summary>
        /// _UnloadUIMaterialsTextures passes false here, so it can clear several dictionaries and
        /// call Resources.UnloadUnusedAssets once at the end.
        /// </summary>
        public void _UnloadUITextureSprite(TextureClass textureClass, bool unload=true)
        {
            Dictionary<string, Texture2D> loadedDict = _GetLoadedDict(textureClass);
            if (loadedDict != null)
                loadedDict.Clear();

            if(unload) Resources.UnloadUnusedAssets();
        }

        public static void LoadUIMaterialsTextures(LiquidableAssets[] assets, bool forceUpdate = false)
        {
            instance._LoadUIMaterialsTextures(assets,forceUpdate);
        }

        /// <summary>
        /// Does nothing unless forced or some asset's material still lacks a main texture. Texture
        /// names come from the material name cut at its last hyphen. With name Board-Mat and
        /// textureSize 1024, the RGB texture is Board-T1024_RGB4. When hasAlpha is set, the alpha
        /// texture is Board-T512_Alpha8, half the size by integer division.
        /// </summary>
        public void _LoadUIMaterialsTextures(LiquidableAssets[] assets, bool forceUpdate = false)
        {
            if (!forceUpdate && !_ShouldSetupMaterials(assets))
            {
                return;
            }

            foreach (LiquidableAssets asset in assets)
            {
                string materialName;
                if (string.IsNullOrEmpty(asset.overrideName))
                {
                    materialName = asset.material.name;
                }
                else
                {
                    materialName = asset.overrideName;
                }

                // Names with no hyphen, or only one at index 0, are skipped, so such assets get no
                // textures.
                if (materialName.LastIndexOf("-") > 0)
                {
                    materialName = materialName.Substring(0, materialName.LastIndexOf("-"));
                    // forceUpdate is passed through, so a forced setup also refetches textures
                    // already held in the class dictionary.
                    Texture2D _rgbTexture = _LoadUITextureSprite(materialName + "-T" + asset.textureSize.ToString() + "_RGB4",asset.textureClass, forceUpdate);
                    if (_rgbTexture != null && asset.material != null)
                    {
                        asset.material.SetTexture("_MainTex", _rgbTexture);
                    }
                    if (asset.hasAlpha)
                    {
                        Texture2D _alphaTexture = _LoadUITextureSprite(materialName + "-T" + (asset.textureSize / 2).ToString() + "_Alpha8",asset.textureClass, forceUpdate);
                        if (_alphaTexture != null && asset.material != null)
                        {
                            asset.material.SetTexture("_AlphaTex", _alphaTexture);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True as soon as one material has no main texture; an empty array gives false.
        /// </summary>
        public bool _ShouldSetupMaterials(LiquidableAssets[] assets)
        {
            foreach (LiquidableAssets asset in assets)
            {
                if (asset.material.mainTexture == null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Describes one material to fill. textureSize is the RGB texture size, halved for the
        /// alpha texture, and textureClass picks the dictionary the loaded textures are cached in.
        /// </summary>
        [System.Serializable]
        public class LiquidableAssets
        {
            public TextureClass textureClass;
            public Material material;
            public string overrideName;                 //override material name instead to use in resources.loadsprites
            public int textureSize;
            public bool hasAlpha;
        }

        public static void UnloadUIMaterialsTextures(LiquidableAssets[] assets, bool clearData = true)
        {
            instance._UnloadUIMaterialsTextures(assets, clearData);
        }

        /// <summary>
        /// Returns early unless some material still holds a main texture. Each material loses its
        /// main and alpha textures, plus _Noise and _Ramp when the shader has them. With clearData,
        /// its class dictionary is emptied too, possibly more than once for shared classes. A
        /// single Resources.UnloadUnusedAssets follows at the end.
        /// </summary>
        private void _UnloadUIMaterialsTextures(LiquidableAssets[] assets, bool clearData)
        {
            if (!_ShouldUnloadMaterials(assets))
            {
                return;
            }

            foreach (LiquidableAssets asset in assets)
            {
                if (asset.material != null)
                {
                    asset.material.mainTexture = null;
                    if (asset.hasAlpha)
                    {
                        asset.material.SetTexture("_AlphaTex", null);
                    }
                    if (asset.material.HasProperty("_Noise"))
                    {
                        asset.material.SetTexture("_Noise", null);
                    }
                    if (asset.material.HasProperty("_Ramp"))
                    {
                        asset.material.SetTexture("_Ramp", null);
                    }
                    if(clearData) 
                        _UnloadUITextureSprite(asset.textureClass, false);
                }
            }
            Resources.UnloadUnusedAssets();
        }

        public static void UnloadAllUITextureSprite()
        {
            instance._UnloadAllUITextureSprite();
        }

        /// <summary>
        /// Starts at GuildExhibit to skip None and stops before COUNT, so every class with a
        /// dictionary is emptied, Persistent included. Unlike the other unloads it does not call
        /// Resources.UnloadUnusedAssets.
        /// </summary>
        public void _UnloadAllUITextureSprite()
        {
            for (int eType = (int)TextureClass.GuildExhibit; eType < (int)TextureClass.COUNT; eType++)
            {
                Dictionary<string, Texture2D> loadedDict = _GetLoadedDict((TextureClass)eType);
                if (loadedDict != null)
                    loadedDict.Clear();
            }

            SpriteController.Instance.ClearCachedSpriteList();
        }

        /// <summary>
        /// Mirror of _ShouldSetupMaterials: true when any material still has a main texture, false
        /// for an empty array.
        /// </summary>
        private bool _ShouldUnloadMaterials(LiquidableAssets[] assets)
        {
            foreach (LiquidableAssets asset in assets)
            {
                if (asset.material.mainTexture != null)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Dictionary
        /// <summary>
        /// PVE, None and any other value fall to default and yield null, which callers treat as no
        /// caching.
        /// </summary>
        private Dictionary<string, Texture2D> _GetLoadedDict(TextureClass textureClass)
        {
            switch ( textureClass )
            {
                case TextureClass.GuildExhibit:
                    return this.loadedExhibitBoard;
                case TextureClass.StoryTimeLine:
                    return this.loadedStoryTexture;
                case TextureClass.StoryList:
                    return this.loadedStoryPanel;
                case TextureClass.WorldMap:
                    return this.loadedWorldMap;
                case TextureClass.Guild:
                    return this.guildTexture;
                case TextureClass.Muitlplay:
                    return this.loadedMultiplay;
                case TextureClass.Persistent:
                    return this.loadedPersistent;
                case TextureClass.Arena:
                    return this.loadedArena;
                default:
                    return null;
            }
        }

        #endregion
    }
}
