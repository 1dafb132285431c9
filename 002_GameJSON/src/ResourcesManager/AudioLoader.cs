/*
 * Loads audio clips for sound effects, monster skill sounds and background music through a lazily
 * created singleton that holds per-category bookkeeping. Each nested static class (SFX,
 * MonsterSFX, BGM) tries an asset bundle from BundleManager first, remembers the bundle and clip
 * it loaded in the singleton, and releases that pair in its own Unload. SFX prefers clips
 * preloaded from the AudioList prefab and falls back to a bundle or to entry 0. BGM falls back to
 * Resources when a bundle is missing and then walks a mapping table of substitute tracks until one
 * loads or the chain ends at NONE.
 */
namespace ResourcesManager
{
    using System.Collections.Generic;
    using System.Linq;
    using TOS;
    using UnityEngine;

    public class AudioLoader : iMonoBehaviour
    {
        /// <summary>
        /// Backing field for _instance; it stays null until the first access after
        /// Core.expansionLoaded is true.
        /// </summary>
        private static AudioLoader  __instance;
        /// <summary>
        /// Preloaded sound effects indexed by the integer value of SfxId; entry 0 doubles as the
        /// default clip for every SFX lookup that fails.
        /// </summary>
        private        AudioClip[]  _sfxList_AudC;
        /// <summary>
        /// Bundle and clip from the most recent BGM.GetResource call, released by BGM.Unload.
        /// </summary>
        private        AssetBundle  _lastBundle;
        private        AudioClip    _lastAudioClip;
        /// <summary>
        /// Bundle and clip from the most recent MonsterSFX.Load that found a clip, released by
        /// MonsterSFX.Unload.
        /// </summary>
        private        AssetBundle  _lastSkillSFXBundle;
        private        AudioClip    _lastSkillSFXAudioClip;
        /// <summary>
        /// Bundle-loaded clip held by SFX.Load; SFX.Unload releases it at the start of the next
        /// SFX.Load.
        /// </summary>
        private        AssetBundle  _lastSFXBundle;
        private        AudioClip    _lastSFXAudioClip;
        /// <summary>
        /// Maps a BGM id to the substitute tried when its own clip cannot be loaded; BGM.Load
        /// follows it hop by hop.
        /// </summary>
        private        Dictionary<BgmId, BgmId>     _bgmMapping;

        private static AudioLoader _instance
        {
            get {
                // Creation waits for Core.expansionLoaded; until then the getter returns null, so
                // every loader method that dereferences _instance needs the expansion to be loaded
                // first.
                if (__instance == null && Core.expansionLoaded)
                {
                    __instance = Common.CreateObject<AudioLoader> ("[ResourcesManager.AudioLoader]");
                    // _Init runs once, right after creation, so _sfxList_AudC is filled before any
                    // SFX.Load reads it.
                    __instance._Init ();
                }

                return __instance;
            }
        }

        public AudioLoader()
        {
            // Entries form chains ending at a key-less id: BOSS_WATER goes to BOSS_ELEMENTAL, then
            // BOSS, then BATTLE, which has no entry and so ends at NONE. Some ids map to
            // themselves, such as the crossover 13_4 themes; BGM.Load's attempt counter is what
            // ends those.
            _bgmMapping = new Dictionary<BgmId, BgmId>()
            {
                { BgmId.BOSS, BgmId.BATTLE },
                { BgmId.SPECIAL_EVENT_THEME, BgmId.MAIN_THEME_DAY },
                { BgmId.MAIN_THEME_CHRISTMAS, BgmId.MAIN_THEME_DAY },
                { BgmId.MAIN_THEME_DAY, BgmId.MAIN_THEME_NIGHT },
                { BgmId.BATTLE_ASTROLOGY, BgmId.BATTLE },
                { BgmId.BATTLE_BDUCK, BgmId.BATTLE },
                { BgmId.BATTLE_DUNGEON, BgmId.BATTLE },
                { BgmId.BATTLE_LEVEL_7, BgmId.BATTLE },
                { BgmId.BATTLE_WATER, BgmId.BATTLE_ELEMENTAL },
                { BgmId.BATTLE_FIRE, BgmId.BATTLE_ELEMENTAL },
                { BgmId.BATTLE_EARTH, BgmId.BATTLE_ELEMENTAL },
                { BgmId.BATTLE_LIGHT, BgmId.BATTLE_ELEMENTAL },
                { BgmId.BATTLE_DARK, BgmId.BATTLE_ELEMENTAL },
                { BgmId.BATTLE_TOWER, BgmId.BATTLE },
                { BgmId.BATTLE_ELEMENTAL, BgmId.BATTLE},
                { BgmId.BATTLE_FENGSHEN, BgmId.BATTLE },
                { BgmId.BATTLE_DISNEY, BgmId.BATTLE },
                { BgmId.BATTLE_BIGBANG, BgmId.BATTLE },
                { BgmId.BATTLE_XUAN_YUAN, BgmId.BATTLE },
                { BgmId.BATTLE_LEVEL_8, BgmId.BATTLE },
                { BgmId.BATTLE_PINBALLSHRINE, BgmId.BATTLE },
                { BgmId.BATTLE_HYAKKI, BgmId.BATTLE },
                { BgmId.BATTLE_CHRISTMAS, BgmId.BATTLE },
                { BgmId.BATTLE_PALADIN, BgmId.BATTLE },
                { BgmId.BATTLE_LABORATORY, BgmId.BATTLE },
                { BgmId.BATTLE_ICEPLACE, BgmId.BATTLE },
                { BgmId.BATTLE_KOC, BgmId.BATTLE },
                { BgmId.BATTLE_LEVEL_9, BgmId.BATTLE },
                { BgmId.BATTLE_DICETERRAIN, BgmId.BATTLE },
                { BgmId.BATTLE_NEWSTORY, BgmId.BATTLE },
                { BgmId.BATTLE_ARENA, BgmId.BATTLE },
                { BgmId.BATTLE_SENGOKU, BgmId.BATTLE },
                { BgmId.BATTLE_CRASHFEVER, BgmId.BATTLE },
                { BgmId.BATTLE_PILI, BgmId.BATTLE },
                { BgmId.BATTLE_BLACKHOLE, BgmId.BATTLE },
                { BgmId.BATTLE_KOF, BgmId.BATTLE },
                { BgmId.BATTLE_SUBWAY, BgmId.BATTLE },
                { BgmId.BATTLE_OLDELONDON, BgmId.BATTLE },
                { BgmId.BATTLE_LIFT, BgmId.BATTLE },
                { BgmId.BATTLE_FLAMINGMOUNTAIN, BgmId.BATTLE },
                { BgmId.BATTLE_GUILDBATTLE, BgmId.BATTLE },
                { BgmId.BATTLE_ENDLESSTOWER, BgmId.BATTLE },
                { BgmId.BATTLE_YUYU, BgmId.BATTLE },
                { BgmId.BATTLE_LEVEL_10_1, BgmId.BATTLE },
                { BgmId.BATTLE_KONOSUBA, BgmId.BATTLE },
                { BgmId.BATTLE_DESERT, BgmId.BATTLE },
                { BgmId.BATTLE_FAIRYTAIL, BgmId.BATTLE },
                { BgmId.BATTLE_MAGICREALM, BgmId.BATTLE },
                { BgmId.BOSS_ASTROLOGY, BgmId.BOSS },
                { BgmId.BOSS_BDUCK, BgmId.BOSS },
                { BgmId.BOSS_DUNGEON, BgmId.BOSS },
                { BgmId.BOSS_LEVEL_7, BgmId.BOSS },
                { BgmId.BOSS_WATER, BgmId.BOSS_ELEMENTAL },
                { BgmId.BOSS_FIRE, BgmId.BOSS_ELEMENTAL },
                { BgmId.BOSS_EARTH, BgmId.BOSS_ELEMENTAL },
                { BgmId.BOSS_LIGHT, BgmId.BOSS_ELEMENTAL },
                { BgmId.BOSS_DARK, BgmId.BOSS_ELEMENTAL },
                { BgmId.BOSS_TOWER, BgmId.BOSS },
                { BgmId.BOSS_ELEMENTAL, BgmId.BOSS },
                { BgmId.BOSS_FENGSHEN, BgmId.BOSS },
                { BgmId.BOSS_DISNEY, BgmId.BOSS },
                { BgmId.BOSS_BIGBANG, BgmId.BOSS },
                { BgmId.BOSS_XUAN_YUAN, BgmId.BOSS },
                { BgmId.BOSS_LEVEL_8, BgmId.BOSS },
                { BgmId.BOSS_PINBALLSHRINE, BgmId.BOSS },
                { BgmId.BOSS_HYAKKI, BgmId.BOSS },
                { BgmId.BOSS_CHRISTMAS, BgmId.BOSS },
                { BgmId.BOSS_PALADIN, BgmId.BOSS },
                { BgmId.BOSS_ICEPLACE, BgmId.BOSS },
                { BgmId.BOSS_LABORATORY, BgmId.BOSS },
                { BgmId.BOSS_KOC, BgmId.BOSS },
                { BgmId.BOSS_LEVEL_9, BgmId.BOSS },
                { BgmId.BOSS_DICETERRAIN, BgmId.BOSS },
                { BgmId.BOSS_NEWSTORY, BgmId.BOSS },
                { BgmId.BOSS_ARENA, BgmId.BOSS },
                { BgmId.BOSS_SENGOKU, BgmId.BOSS },
                { BgmId.BOSS_CRASHFEVER, BgmId.BOSS },
                { BgmId.BOSS_PILI, BgmId.BOSS },
                { BgmId.BOSS_BLACKHOLE, BgmId.BOSS },
                { BgmId.BOSS_KOF, BgmId.BOSS },
                { BgmId.BOSS_SUBWAY, BgmId.BOSS },
                { BgmId.BOSS_OLDELONDON, BgmId.BOSS },
                { BgmId.BOSS_LIFT, BgmId.BOSS },
                { BgmId.BOSS_FLAMINGMOUNTAIN, BgmId.BOSS },
                { BgmId.BOSS_GUILDBATTLE, BgmId.BOSS },
                { BgmId.BOSS_ENDLESSTOWER, BgmId.BOSS },
                { BgmId.BOSS_YUYU, BgmId.BOSS },
                { BgmId.BOSS_LEVEL_10_1, BgmId.BOSS },
                { BgmId.BOSS_LEVEL_10_2, BgmId.BOSS },
                { BgmId.BOSS_KONOSUBA, BgmId.BOSS },
                { BgmId.BOSS_DESERT, BgmId.BOSS },
                { BgmId.BOSS_FAIRYTAIL, BgmId.BOSS },
                { BgmId.BOSS_MAGICREALM, BgmId.BOSS },
                { BgmId.MINIGAME_MS, BgmId.MINIGAME },
                { BgmId.MINIGAME_CRASHFEVER, BgmId.MINIGAME },
                { BgmId.MAIN_THEME_CHRISTMAS_NEW, BgmId.MAIN_THEME_DAY },
                { BgmId.MAIN_THEME_JULY_14, BgmId.MAIN_THEME_DAY },
                { BgmId.MAIN_THEME_DAY_OLD, BgmId.MAIN_THEME_DAY },
                { BgmId.MAIN_THEME_NIGHT_OLD, BgmId.MAIN_THEME_NIGHT },
                { BgmId.BATTLE_BIGBANG_OLD, BgmId.BATTLE_BIGBANG },
                { BgmId.X_MAS_2016_8BIT, BgmId.GUILDEXHIBIT },
                { BgmId.MAIN_THEME_CROSSOVER_13_4_DAY, BgmId.MAIN_THEME_CROSSOVER_13_4_DAY },
                { BgmId.MAIN_THEME_CROSSOVER_13_4_NIGHT, BgmId.MAIN_THEME_CROSSOVER_13_4_NIGHT },
                { BgmId.MAIN_THEME_CANONCANON, BgmId.MAIN_THEME_NIGHT },
                { BgmId.MAIN_THEME_BLACKHOLE, BgmId.MAIN_THEME_NIGHT }
            };
        }

        private void _Init ()
        {
            // The AudioList prefab is loaded under this object's transform; if it does not load,
            // _sfxList_AudC stays unset.
            if (PrefabLoader.Load<AudioList>(PrefabLoader.ID.AudioList_Prefab, transform) != null)
            {
                var _AudioListObj = PrefabLoader.Load<AudioList>(PrefabLoader.ID.AudioList_Prefab, transform);

                _sfxList_AudC = _AudioListObj.audio_AudC;

                // Only the array reference is kept; the prefab's GameObject is destroyed once its
                // clip list has been read.
                Destroy(_AudioListObj.gameObject);
            }
        }

		/// <summary>
		/// MonsterSFX.Unload(AudioClip) only unloads a clip that appears in this list.
		/// </summary>
		public static List<AudioClip> currLoadedList = new List<AudioClip>();

        #region SFX
        public static class SFX
        {
            public static UnityEngine.AudioClip Load(SfxId sfxId)
            {
                // Releases the previous bundle-loaded SFX before every lookup, even when the new
                // clip comes from the preloaded array, so at most one bundle-loaded SFX is held at
                // a time.
                Unload();
				
                int sfxIdIndex = (int) sfxId;

                // An id whose integer value lies past the end of the preloaded array gets entry 0;
                // with ten entries, an id worth 12 returns _sfxList_AudC[0].
                if (sfxIdIndex < _instance._sfxList_AudC.Length)
                {
                    // A non-null slot is returned directly and nothing is recorded for unloading,
                    // because the clip belongs to the preloaded list.
                    if (_instance._sfxList_AudC[sfxIdIndex] != null)
                    {
                        return _instance._sfxList_AudC[sfxIdIndex];
                    }
                    else
                    {
                        AudioClip  audioClip = null;
                        // An empty slot means the clip is loaded on demand from a bundle whose
                        // path comes from the enum name.
                        AssetBundle bundle   = BundleManager.Load(_GetResourcesName(sfxId.ToString(), true));

                        if (bundle != null)
                        {
                            audioClip = bundle.mainAsset as AudioClip;

                            if (audioClip != null)
                            {
                                // Only a successful bundle load is recorded, so SFX.Unload can
                                // release both the clip and its bundle later.
                                _instance._lastSFXBundle = bundle;
                                _instance._lastSFXAudioClip = audioClip;
                                return audioClip;
                            }
                            else
                            {
                                // A bundle without an AudioClip as its main asset, or no bundle at
                                // all, falls back to the default entry 0.
                                return _instance._sfxList_AudC[0];
                            }
                        }

                        return _instance._sfxList_AudC[0];
                    }
                }
                else
                {
                    return _instance._sfxList_AudC[0];
                }
            }
			
            public static void Unload()
            {
                if (_instance._lastSFXAudioClip != null)
                {
					Debug.Log ("AudioLoader._instance._lastSFXAudioClip: " + _instance._lastSFXAudioClip.name);
                    // The clip is released before its bundle is unloaded, and both fields are
                    // cleared at the end whether or not anything was loaded.
                    Resources.UnloadAsset(_instance._lastSFXAudioClip);
                }

                if (_instance._lastSFXBundle != null)
                {
                    var names = _instance._lastSFXBundle.GetAllAssetNames();
                    for (int i = 0; i < names.Count(); i++)
                    {
                        Debug.Log("lastbundle" + names[i]);
                    }
                    // Unload(true) also destroys objects already loaded from the bundle, so any
                    // clip returned from it is no longer usable afterwards.
                    _instance._lastSFXBundle.Unload(true);
                }

                _instance._lastSFXBundle = null;
                _instance._lastSFXAudioClip = null;
            }

            private static string _GetResourcesName(string sfx, bool isBundle = false)
            {
                return Common.GetPath.SFX(sfx, isBundle);
            }
        }
        #endregion

        #region MonsterSFX
        public static class MonsterSFX
        {
            /// <summary>
            /// Builds the bundle name from the monster id plus an optional index: id 1234 with
            /// count 0 gives "1234_skill_sfx", and with count 2 gives "1234_skill_sfx_2".
            /// </summary>
            public static AudioClip Load(int id, int count = 0)
            {
                string sfxName = id + "_skill_sfx";

                if (count > 0)
                {
                    sfxName += "_" + count;
                }

                Debug.Log(sfxName);

                AudioClip audioClip = null;
                // Unlike SFX.Load, nothing is unloaded first, and a new success overwrites the
                // recorded bundle and clip without releasing them.
                AssetBundle bundle = BundleManager.Load(_GetResourcesName(sfxName, true));

                if (bundle != null)
                {
                    audioClip = bundle.mainAsset as AudioClip;

                    if (audioClip != null)
                    {
                        Debug.Log("audioClip: " + audioClip.name);
                        _instance._lastSkillSFXBundle = bundle;
                        _instance._lastSkillSFXAudioClip = audioClip;    
                    }
                    else
                    {
                        // When the bundle loads but its main asset is not an AudioClip, the
                        // previously loaded skill clip is returned instead; that clip is null if
                        // none has been loaded yet.
                        audioClip = _instance._lastSkillSFXAudioClip;
                    }
                }

                // A bundle that fails to load gives null here, so callers must handle a missing
                // clip.
                return audioClip;
            }
            private static string _GetResourcesName(string monsterId, bool isBundle = false)
            {
                return Common.GetPath.MonsterSFX(monsterId, isBundle);
            }

            public static void Unload()
            {
                // Same release order as SFX.Unload: clip first, then bundle with Unload(true),
                // then both fields cleared.
                if (_instance._lastSkillSFXAudioClip != null)
                {
                    Debug.Log("AudioLoader._instance._lastSkillSFXAudioClip: " + _instance._lastSkillSFXAudioClip.name);
                    Resources.UnloadAsset(_instance._lastSkillSFXAudioClip);
                }

                if (_instance._lastSkillSFXBundle != null)
                {
                    var names = _instance._lastSkillSFXBundle.GetAllAssetNames();
                    for (int i = 0; i < names.Count(); i++)
                    {
                        Debug.Log("lastbundle" + names[i]);
                    }
                    _instance._lastSkillSFXBundle.Unload(true);
                }

                _instance._lastSkillSFXBundle = null;
                _instance._lastSkillSFXAudioClip = null;
            }

            public static void Unload(AudioClip clip)
            {
				// Acts only on clips in currLoadedList; the list itself is not changed, so the two
				// logged counts match.
				if (AudioLoader.currLoadedList.Contains (clip)) 
				{
					Debug.Log ("currlist: " + AudioLoader.currLoadedList.Count ());
					Resources.UnloadAsset (clip);
					Debug.Log ("currlistAf: " + AudioLoader.currLoadedList.Count ());
				}
            }
        }
        #endregion

		#region BGM
		public static class BGM
		{
			/// <summary>
			/// Pairs the clip with the id that actually loaded, which can differ from the requested
			/// id after falling back through _bgmMapping; a failed load gives NONE with a null
			/// clip.
			/// </summary>
			public class Content
			{
				public BgmId bgmId;
				public AudioClip audioClip;

				public Content (BgmId bgmId, AudioClip audioClip)
				{
					this.bgmId = bgmId;
					this.audioClip = audioClip;
				}
			}
		    public static void Preload(BgmId bgmId)
		    {
		        // Requests the bundle ahead of use so a later GetResource for the same id can load
		        // it through BundleManager.
		        BundleManager.Preload(_GetResourcesName(bgmId, true));
		    }

		    public static void Preload(List<BgmId> bgmIds)
		    {
		        BundleManager.Preload(bgmIds.Select((bgmId) => _GetResourcesName(bgmId, true)).ToList());
		    }

		    /// <summary>
		    /// The bundle path is tried first; if there is no bundle, or its main asset is not an
		    /// AudioClip, the clip is loaded from Resources using the non-bundle path.
		    /// </summary>
		    public static AudioClip GetResource(BgmId bgmId)
		    {
		        AssetBundle bundle    = BundleManager.Load(_GetResourcesName(bgmId, true));
		        AudioClip   audioClip = null;

		        if (bundle != null)
		        {
		            audioClip = bundle.mainAsset as AudioClip;
		        }

		        if (audioClip == null)
		        {
		            audioClip = Resources.Load(_GetResourcesName(bgmId), typeof(AudioClip)) as AudioClip;
		        }

		        // The last bundle and clip are overwritten even when both are null, so after a
		        // BGM.Load with fallbacks they describe the final attempt only.
		        _instance._lastBundle    = bundle;
		        _instance._lastAudioClip = audioClip;

		        return audioClip;
		    }

		    /// <summary>
		    /// String form of GetResource with the same bundle-then-Resources order, used by the
		    /// string overload of Load.
		    /// </summary>
		    public static AudioClip GetResource(string bgmId)
		    {
		        var        fileName = _GetResourcesName(bgmId, true);
		        AssetBundle bundle    = BundleManager.Load(fileName);
		        AudioClip   audioClip = null;

		        if (bundle != null)
		        {
		            audioClip = bundle.mainAsset as AudioClip;
		        }

		        if (audioClip == null)
		        {
		            audioClip = Resources.Load(_GetResourcesName(bgmId), typeof(AudioClip)) as AudioClip;
		        }

		        _instance._lastBundle    = bundle;
		        _instance._lastAudioClip = audioClip;

		        return audioClip;
		    }

		    public static Content Load(string bgmId)
		    {
		        Watchdog.Log("<color=#ffa800>[AudioLoader]: Load BGM: " + bgmId + "</color>");
		        // The counter allows at most four GetResource attempts: the fifth pass breaks out
		        // with NONE before loading anything, which also ends self-mapped chains.
		        int count = 0;
                AudioClip audioClip = null;
		        do
		        {
		            count++;

                    if(count >= 5)
                    {
                        bgmId = BgmId.NONE.ToString();
                        break;
                    }

                    audioClip = GetResource(bgmId);

                    if (audioClip == null)
                    {
                        // bgmId must parse as a BgmId, because Enum.Parse throws on a name that is
                        // not defined; it is parsed again here, in the loop condition and when
                        // building the result.
                        if(_instance._bgmMapping.ContainsKey((BgmId)System.Enum.Parse(typeof(BgmId), bgmId)))
                        {
                            bgmId = _instance._bgmMapping[(BgmId)System.Enum.Parse(typeof(BgmId), bgmId)].ToString();
                        }
                        else
                        {
                            bgmId = BgmId.NONE.ToString();
                        }
                    }

                } while (audioClip == null && (BgmId)System.Enum.Parse(typeof(BgmId), bgmId) != BgmId.NONE);

                // The Unity object truth test is false for a null clip, so a clip was found only
                // if this branch is taken.
                if (audioClip)
                {
                    return new Content((BgmId)System.Enum.Parse(typeof(BgmId), bgmId), audioClip);
                }
                else
                {
                    return new Content(BgmId.NONE, null);
                }
            }

		    /// <summary>
		    /// Example trace: BOSS_WATER fails, then BOSS_ELEMENTAL, then BOSS, then BATTLE; BATTLE
		    /// has no mapping, so bgmId becomes NONE and the loop stops after four attempts,
		    /// returning NONE with a null clip.
		    /// </summary>
		    public static Content Load(BgmId bgmId)
		    {
		        Watchdog.Log("<color=#ffa800>[AudioLoader]: Load BGM: " + bgmId + "</color>");
                int count = 0;
                AudioClip audioClip = null;
                do
                {
                    count++;

                    if(count >= 5)
                    {
                        bgmId = BgmId.NONE;
                        break;
                    }

                    audioClip = GetResource(bgmId);

                    if (audioClip == null)
                    {
                        if (_instance._bgmMapping.ContainsKey(bgmId))
                        {
                            // Moves one hop along the mapping; the new id is loaded on the next
                            // pass of the loop.
                            bgmId = _instance._bgmMapping[bgmId];
                        }
                        else
                        {
                            bgmId = BgmId.NONE;
                        }
                    }    

                } while (audioClip == null && bgmId != BgmId.NONE);

                if (audioClip)
                {
                    // Returns the id that actually produced the clip, for example BOSS_ELEMENTAL
                    // when BOSS_WATER itself could not be loaded.
                    return new Content(bgmId, audioClip);
                }
                else
                {
                    if(audioClip != null)
                    {
                        Debug.LogError("4: " + audioClip.name);
                    }

                    return new Content(BgmId.NONE, null);
                }
            }

		    public static void Unload()
		    {
		        if (_instance._lastBundle != null)
		        {
		            // Unload(true) destroys assets loaded from the bundle as well; the clip is
		            // then passed to Resources.UnloadAsset, and both fields are cleared.
		            _instance._lastBundle.Unload(true);
		        }

                if (_instance._lastAudioClip != null)
                {
                    Resources.UnloadAsset(_instance._lastAudioClip);
                }

		        _instance._lastBundle    = null;
		        _instance._lastAudioClip = null;
		    }

		    /// <summary>
		    /// Bundle and Resources paths come from the same helper; isBundle picks which form is
		    /// returned, and GetResource asks for both.
		    /// </summary>
		    private static string _GetResourcesName(BgmId bgmId, bool isBundle = false)
		    {
                return Common.GetPath.BackgroundMusic(bgmId, isBundle);
            }

            private static string _GetResourcesName(string bgmId, bool isBundle = false)
            {
                return Common.GetPath.BackgroundMusic(bgmId, isBundle);
            }

            /// <summary>
            /// Public form of the string path lookup, with the same result as the private overload.
            /// </summary>
            public static string GetResourcesName(string bgmId, bool isBundle = false)
            {
                 return Common.GetPath.BackgroundMusic(bgmId, isBundle);
            }
		}
		#endregion
    }
}
