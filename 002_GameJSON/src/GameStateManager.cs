/*
 * Keeps game data and session state as strings under prefixed player-pref keys, each prefixed with
 * a checksum that Read takes as the first 32 characters and verifies before returning the value.
 * Write only updates an in-memory cache and marks the key dirty; Commit copies dirty entries of a
 * chosen group to the pref manager; Flush saves to disk on Android or when forced. Restore walks a
 * fixed key order, reads and verifies each entry, parses it and hands it to Game setters with the
 * restore flag set. A failure during Restore clears the failing key and turns restore on resume
 * off. Helpers cover format migration, hash-version invalidation, debug dumps, comma-separated int
 * lists and capped report logs kept in prefs.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameStateManager
{
    /// <summary>
    /// Tri-state cache of the persisted flag: -1 means not yet read from prefs, 0 is false and 1 is
    /// true, so the getter loads it only on first access.
    /// </summary>
    static private int _restoreOnResume = -1;
    /// <summary>
    /// Lets Restore run even when Game.floorDataReady is false. It is set true after a successful
    /// Restore and false after a failed one or after RemoveAllCache.
    /// </summary>
    static public bool restoreOnResume
    {
        get
        {
            if (_restoreOnResume == -1)
            {
                // A missing pref reads as 0, so the flag defaults to false.
                _restoreOnResume = IMPlayerPrefManager.GetInt("MH_CACHE_RESTORE_ON_RESUME", 0);
            }
            return _restoreOnResume == 1 ? true : false;
        }

        set
        {
            _restoreOnResume = value == true ? 1 : 0;
            IMPlayerPrefManager.SetInt("MH_CACHE_RESTORE_ON_RESUME", _restoreOnResume);
            // Forced save, so the flag reaches disk on every platform and not only on Android,
            // where Flush saves by default.
            Flush(true);
        }
    }

    /// <summary>
    /// Added to every bare key before it reaches the pref manager, e.g. "API_DATA_JSON" is stored
    /// under "MH_CACHE_API_DATA_JSON"; callers always pass the bare key.
    /// </summary>
    static string _cacheKeyPrefix = "MH_CACHE_";
    /// <summary>
    /// True once DataFormatUpgrade has written its marker, meaning stored values carry the checksum
    /// prefix.
    /// </summary>
    static private bool formatUpdated { get { return IMPlayerPrefManager.HasKey("MH_CACHE_HASH_SUPPORT"); } }

    /// <summary>
    /// In-memory copy of stored strings keyed by bare key. Values keep their checksum prefix: Write
    /// adds it, Read strips it, and Commit copies these strings to prefs unchanged.
    /// </summary>
    static Dictionary<string, string> _cacheStrings = new Dictionary<string, string>();
    /// <summary>
    /// Order in which Restore applies entries, and the key set walked by DataFormatUpgrade,
    /// CacheInfo, Dump and RemoveAllCache. Stage and floor API data come before the runtime entries
    /// that call Game.FindStageById and Game.FindFloorById.
    /// </summary>
    static List<string> _restoreSequence = new List<string>()
    {
        "API_CONFIG_JSON",
        "API_DATA_JSON",
        "API_DATA_GAME_DATA_ENHANCE",
        "API_DATA_SKILL_JSON",
        "API_DATA_MONSTER_JSON",
        "API_DATA_REFINESKILL_JSON",
        "API_DATA_COMBINE_SKILL_JSON",
        "API_DATA_STORY_JSON",
        "API_DATA_STAGE_JSON",
        "API_DATA_FLOOR_JSON",
        "API_DATA_TEAM_SKILL_JSON",
        "API_DATA_SPECIAL_EVENT_SKILL_JSON",
        "API_DATA_MULTIPLAYRANKFLOOR_JSON",
        "API_DATA_MONSTER_SKINS_JSON",
        "API_DATA_DRAGON_LIST_JSON",
        "API_DATA_RUNE_ESSENCE_GENUS_LIST_JSON",
        "API_DATA_GUILD_LEVELS_JSON",
        "API_DATA_WORLD_JSON",
        "API_DATA_USER_LIMITATIONS",
        "RUNTIME_USER_JSON",
        "RUNTIME_USER_GUILD_MEMBERS",
        "RUNTIME_USER_COMPLETED_STAGES",
        "RUNTIME_USER_COMPLETED_FLOORS",
        "RUNTIME_USER_PLAYED_FLOORS",
        "RUNTIME_USER_LOCKED_FLOORS",
        "RUNTIME_USER_COLLECTED_MONSTER_IDS",
        "RUNTIME_USER_APPEARED_MONSTER_IDS",
        "RUNTIME_USER_UNLOCKED_STAGES",
        "RUNTIME_DATA_CURRENT_WORLD",
        "RUNTIME_DATA_CURRENT_ZONE",
        "RUNTIME_DATA_CURRENT_STORY",
        "RUNTIME_DATA_CURRENT_STAGE",
        "RUNTIME_DATA_CURRENT_FLOOR",
        "RUNTIME_DATA_CURRENT_FLOOR_ENTER_DATA",
        "RUNTIME_DATA_CURRENT_FLOOR_WAVES",
        "RUNTIME_DATA_CURRENT_FLOOR_HASH",
        "RUNTIME_DATA_CURRENT_SELECTED_HELPER",
        "RUNTIME_DATA_CURRENT_TEAM_INDEX",
        "RUNTIME_DATA_OVERRIDE_TEAM",
        "RUNTIME_DATA_OVERRIDE_HELPER",
        "RUNTIME_DATA_MULTIPLAY_DATA",
        "RUNTIME_DATA_MULTIPLAY_SKILL_DRAW",
        "RUNTIME_DATA_MULTIPLAY_SKILL_RATE",
        "RUNTIME_DATA_FLOOR_STARS_DATA",
        "RUNTIME_DATA_BUDOBATTLE_INFO",
        "GAMEPLAY_DATA_CURRENT_WAVE",
        "GAMEPLAY_DATA_ALL",
        "GAMEPLAY_DATA_RETRY_TIME",
        "GAMEPLAY_DATA_DECREASE_CD",
        "GAMEPLAY_DATA_DUNGEON_WAYPOINT",
        "GAMEPLAY_DATA_DUNGEON_TAG",
        "GAMEPLAY_DATA_OVERRIDE",
        "PARTY_MODE_BASIC",
        "PARTY_MODE_INFO",
        "PARTY_MODE_GAMEPLAY_RUNTIME",
        "PARTY_MODE_GP_LIST",
        "PARTY_MODE_INFO_REFRESH",
        "ARENA_USER_DATA",
        "ARENA_GAMEPLAY_DATA"
    };

    /// <summary>
    /// Dirty flags per key. Commit indexes this with every key in _cacheStrings, so a key that
    /// enters the cache through Read needs an entry here; Write sets or adds its own entry.
    /// </summary>
    static private Dictionary<string, bool> _keyValueChanged = new Dictionary<string, bool>()
    {
        { "API_CONFIG_JSON", false },
        { "API_DATA_JSON", false },
        { "API_DATA_GAME_DATA_ENHANCE", false },
        { "API_DATA_SKILL_JSON", false },
        { "API_DATA_REFINESKILL_JSON", false },
        { "API_DATA_MONSTER_JSON", false },
        { "API_DATA_COMBINE_SKILL_JSON", false },
        { "API_DATA_STORY_JSON", false },
        { "API_DATA_STAGE_JSON", false },
        { "API_DATA_FLOOR_JSON", false },
        { "API_DATA_WORLD_JSON", false },
        { "API_DATA_TEAM_SKILL_JSON", false },
        { "API_DATA_SPECIAL_EVENT_SKILL_JSON", false },
        { "API_DATA_MULTIPLAYRANKFLOOR_JSON", false },
        { "API_DATA_MONSTER_SKINS_JSON", false },
        { "API_DATA_DRAGON_LIST_JSON", false },
        { "API_DATA_RUNE_ESSENCE_GENUS_LIST_JSON", false },
        { "API_DATA_GUILD_LEVELS_JSON", false },
        { "API_DATA_USER_LIMITATIONS", false },
        { "RUNTIME_USER_JSON", false },
        { "RUNTIME_USER_GUILD_MEMBERS", false },
        { "RUNTIME_USER_COMPLETED_STAGES", false },
        { "RUNTIME_USER_COMPLETED_FLOORS", false },
        { "RUNTIME_USER_PLAYED_FLOORS", false },
        { "RUNTIME_USER_LOCKED_FLOORS", false },
        { "RUNTIME_USER_COLLECTED_MONSTER_IDS", false},
        { "RUNTIME_USER_APPEARED_MONSTER_IDS", false},
        { "RUNTIME_USER_UNLOCKED_STAGES", false },
        { "RUNTIME_DATA_CURRENT_WORLD", false},
        { "RUNTIME_DATA_CURRENT_ZONE", false },
        { "RUNTIME_DATA_CURRENT_STORY", false },
        { "RUNTIME_DATA_CURRENT_STAGE", false },
        { "RUNTIME_DATA_CURRENT_FLOOR", false },
        { "RUNTIME_DATA_CURRENT_FLOOR_ENTER_DATA", false },
        { "RUNTIME_DATA_CURRENT_FLOOR_WAVES", false },
        { "RUNTIME_DATA_CURRENT_FLOOR_HASH", false },
        { "RUNTIME_DATA_CURRENT_SELECTED_HELPER", false },
        { "RUNTIME_DATA_OVERRIDE_HELPER", false},
        { "RUNTIME_DATA_CURRENT_TEAM_INDEX", false },
        { "RUNTIME_DATA_OVERRIDE_TEAM", false },
        { "RUNTIME_DATA_OVERRIDE_RATE", false },
        { "RUNTIME_DATA_FLOOR_STARS_DATA", false },
        { "RUNTIME_DATA_MULTIPLAY_DATA", false },
        { "RUNTIME_DATA_MULTIPLAY_SKILL_DRAW", false },
        { "RUNTIME_DATA_MULTIPLAY_SKILL_RATE", false},
        { "RUNTIME_DATA_BUDOBATTLE_INFO", false},
        { "GAMEPLAY_DATA_CURRENT_WAVE", false },
        { "GAMEPLAY_DATA_ALL", false},
        { "GAMEPLAY_DATA_RETRY_TIME", false},
        { "GAMEPLAY_DATA_DECREASE_CD", false},
        { "GAMEPLAY_DATA_DUNGEON_WAYPOINT", false },
        { "GAMEPLAY_DATA_DUNGEON_TAG", false},
        { "GAMEPLAY_DATA_OVERRIDE", false },
        { "PARTY_MODE_BASIC", false },
        { "PARTY_MODE_INFO", false  },
        { "PARTY_MODE_GAMEPLAY_RUNTIME", false },
        { "PARTY_MODE_GP_LIST", false },
        { "PARTY_MODE_INFO_REFRESH", false },
        { "ARENA_USER_DATA", false },
        { "ARENA_GAMEPLAY_DATA", false }
    };

    /// <summary>
    /// One-time migration to the checksummed format. It reads each raw value, prefixes its hash and
    /// writes straight to the pref manager and the cache without marking keys dirty, then sets the
    /// marker so it never runs again. A stored "42" becomes the hash of "42" followed by "42".
    /// </summary>
    static public void DataFormatUpgrade()
    {
        if (IMPlayerPrefManager.HasKey("MH_CACHE_HASH_SUPPORT") == false)
        {
            foreach (string key in _restoreSequence)
            {
                
                // Bypass is required because values in the older format have no prefix; with it,
                // Read returns the stored string unchanged.
                string value = Read(key, true);
                string fullKey = _cacheKeyPrefix + key;
                // Salt is the hash version as text when above zero, otherwise the empty string;
                // Read, Write and HashVersionValidation use the same rule, so they must agree on
                // HASH_VERSION.
                string newData = ZentaTix.Checksum.GetHash(value, Core.Config.HASH_VERSION > 0 ? Core.Config.HASH_VERSION.ToString() : string.Empty) + value;
                IMPlayerPrefManager.SetString(fullKey, newData);
                _cacheStrings[key] = newData;
            }
            IMPlayerPrefManager.SetInt("MH_CACHE_HASH_SUPPORT", 1);
        }
    }

    /// <summary>
    /// Returns the stored value for a bare key with its checksum removed and verified, or the raw
    /// stored string, checksum included, when bypassHashCheck is set. Throws when a non-empty value
    /// is shorter than 32 characters or its checksum does not match; Restore relies on these
    /// exceptions to detect bad entries.
    /// </summary>
    static public string Read(string key,bool bypassHashCheck = false)
    {

        Watchdog.Log("Cache : Read(" + key + ")");
        // The first read of a key loads it from prefs; a missing pref becomes the empty string and
        // is cached as well, so later reads of that key never go back to prefs.
        if (_cacheStrings.ContainsKey(key) == false)
        {
            _cacheStrings.Add(key, IMPlayerPrefManager.GetString(_cacheKeyPrefix + key, string.Empty));
            Watchdog.Log("MPlayerPrefManager.GetString(" + key + "): " + _cacheStrings[key]);
        }

        // Bypass returns before the empty and length checks, so even a string shorter than 32
        // characters comes back as it is.
        if (bypassHashCheck) return _cacheStrings[key];

        // Empty means nothing has been stored; it is returned without verification.
        if (_cacheStrings[key].Length == 0)
        {
            return string.Empty;
        }
        else if (_cacheStrings[key].Length < 32)
        {
            throw new Exception( "Invalid Hash of key \"" + key + "\" : \n" + _cacheStrings[key]);
        }
        else
        {
            // Layout is hash then value: for "<32 chars>{...}" the first 32 characters are
            // compared with a fresh hash of the remaining "{...}".
            string hashKey = _cacheStrings[key].Substring(0, 32);
            string value = _cacheStrings[key].Remove(0, 32);

            // These three keys are returned without verification, so a mismatched checksum on them
            // never throws.
            var byPassKey = new List<string>() { "GAMEPLAY_DATA_DUNGEON_WAYPOINT", "GAMEPLAY_DATA_DUNGEON_TAG", "API_CONFIG_JSON" };
            if (byPassKey.Contains(key) || bypassHashCheck) return value;

            // Recomputed with the same salt rule that Write used to produce the prefix.
            string hashValue = ZentaTix.Checksum.GetHash(value, Core.Config.HASH_VERSION > 0 ? Core.Config.HASH_VERSION.ToString() : string.Empty);
            if (hashValue.Equals(hashKey) == false)
            {
                throw new Exception("Invalid Hash of key \"" + key + "\"");
            }

            return value;
        }
    }

    /// <summary>
    /// Raw stored string straight from prefs, bypassing the cache and keeping the checksum prefix.
    /// </summary>
    public static string ReadFromMPlayerPrefManager(string key)
    {
        return IMPlayerPrefManager.GetString(_cacheKeyPrefix + key, string.Empty);
    }

    /// <summary>
    /// Updates the cache only; nothing reaches prefs until a Commit whose level covers this key.
    /// The stored form is checksum followed by value. Writing the exact same value again changes
    /// nothing and leaves the dirty flag as it was.
    /// </summary>
    static public void Write(string key, string val)
    {
        // Floor enter data is prefixed with one hash per API entry in the list below, recording
        // the static data the battle was entered with. Restore later drops 32 characters per list
        // entry to get the JSON back.
        if (key.Equals("RUNTIME_DATA_CURRENT_FLOOR_ENTER_DATA"))
        {
            var preBattleCheckList = new List<string>() {
                "API_DATA_SKILL_JSON",
                "API_DATA_REFINESKILL_JSON",
                "API_DATA_MONSTER_JSON",
                "API_DATA_COMBINE_SKILL_JSON",
                "API_DATA_TEAM_SKILL_JSON",
                "API_DATA_SPECIAL_EVENT_SKILL_JSON",
                "API_DATA_STORY_JSON",
                "API_DATA_STAGE_JSON",
                "API_DATA_FLOOR_JSON",
                "API_DATA_WORLD_JSON",
                "API_DATA_MULTIPLAYRANKFLOOR_JSON",
                "API_DATA_MONSTER_SKINS_JSON",
                "API_DATA_DRAGON_LIST_JSON",
                "API_DATA_RUNE_ESSENCE_GENUS_LIST_JSON",
                "API_DATA_GUILD_LEVELS_JSON"
            };

            string combindedHash = string.Empty;
            foreach (var compareKey in preBattleCheckList)
            {
                // A Read that throws is swallowed, and that entry adds nothing to the prefix.
                try
                {
                    string compareValue = GameStateManager.Read(compareKey);
                    // Values are lower-cased before hashing, so the fingerprint ignores letter
                    // case.
                    string compareHash = Crypto.MD5(compareValue.ToLower());
                    combindedHash += compareHash;
                }
                catch
                {
                    // Exception Shouldnt happen
                }
            }
            // Layout before the checksum is added: the concatenated API hashes, then the caller's
            // value.
            val = combindedHash + val;
        }

        string newData = ZentaTix.Checksum.GetHash(val, Core.Config.HASH_VERSION > 0 ? Core.Config.HASH_VERSION.ToString() : string.Empty) + val;
        if (_cacheStrings.ContainsKey(key) == false)
        {
            _cacheStrings.Add(key, newData);
        }
        else
        {
            // Unchanged value: return early so the key is not marked dirty and Commit does not
            // rewrite it.
            if (_cacheStrings[key] == newData) return;

            _cacheStrings[key] = newData;
        }

        // The indexer adds the key when it is missing, which keeps Commit's lookup of this key
        // from failing.
        _keyValueChanged[key] = true;
    }

    /// <summary>
    /// Chooses which dirty keys Commit writes. NONE has no case in Commit and writes nothing; keys
    /// a level skips stay dirty for a later Commit.
    /// </summary>
    public enum CommitLevel
    {
        NONE,
        /// <summary>
        /// Keys starting with "API_".
        /// </summary>
        API,
        /// <summary>
        /// Every dirty key.
        /// </summary>
        FULL,
        /// <summary>
        /// Keys starting with "RUNTIME_".
        /// </summary>
        RUNTIME,
        /// <summary>
        /// Only the dungeon waypoint and dungeon tag keys.
        /// </summary>
        GAMEPLAY_INIT,
        /// <summary>
        /// The gameplay and arena keys listed in Commit.
        /// </summary>
        GAMEPLAY
    }

    /// <summary>
    /// Copies dirty cached values of the chosen level to the pref manager and clears their flags,
    /// without saving to disk; Flush does that. Example: after writes to "RUNTIME_USER_JSON" and
    /// "API_DATA_JSON", Commit(CommitLevel.API) writes one key, logs "Wrote 1 key(s)" and leaves
    /// the runtime key dirty.
    /// </summary>
    static public void Commit(CommitLevel level = CommitLevel.FULL)
    {
        Watchdog.Log("Commit(" + level.ToString() + ")");
        int count = 0;
        string commitString = string.Empty;
        // Flags live in a separate dictionary, so clearing them here does not disturb enumeration
        // of _cacheStrings.
        foreach (var kv in _cacheStrings)
        {
            // Clean keys are skipped at every level.
            if (_keyValueChanged[kv.Key] == false) continue;
            string fullKey = _cacheKeyPrefix + kv.Key;
            string value = kv.Value;
            switch(level)
            {
                case CommitLevel.API:
                    {
                        // A non-matching key only breaks out of the switch, so it stays dirty.
                        if (kv.Key.Substring(0, 4) != "API_") break;
                        commitString += fullKey + " | ";
                        IMPlayerPrefManager.SetString(fullKey, value);
                        _keyValueChanged[kv.Key] = false;
                        ++count;
                    }
                    break;
                case CommitLevel.RUNTIME:
                    {
                        // Same test with the eight-character "RUNTIME_" prefix:
                        // "RUNTIME_USER_JSON" matches, "ARENA_USER_DATA" does not.
                        if (kv.Key.Substring(0, 8) != "RUNTIME_") break;
                        commitString += fullKey + " | ";
                        IMPlayerPrefManager.SetString(fullKey, value);
                        _keyValueChanged[kv.Key] = false;
                        ++count;
                    }
                    break;
                case CommitLevel.GAMEPLAY_INIT:
                    {
                        if (kv.Key != "GAMEPLAY_DATA_DUNGEON_WAYPOINT" && kv.Key != "GAMEPLAY_DATA_DUNGEON_TAG") break;
                        commitString += fullKey + " | ";
                        IMPlayerPrefManager.SetString(fullKey, value);
                        _keyValueChanged[kv.Key] = false;
                        ++count;
                    }
                    break;
                case CommitLevel.GAMEPLAY:
                    {
                        // Unlike the other levels, this one adds nothing to commitString, so its
                        // writes leave no line in the commit report.
                        if(kv.Key != "GAMEPLAY_DATA_ALL"
                           && kv.Key != "GAMEPLAY_DATA_RETRY_TIME"
                           && kv.Key != "GAMEPLAY_DATA_DECREASE_CD"
                           && kv.Key != "GAMEPLAY_DATA_CURRENT_WAVE"
                           && kv.Key != "GAMEPLAY_DATA_OVERRIDE"
                           && kv.Key != "ARENA_USER_DATA"
                           && kv.Key != "ARENA_GAMEPLAY_DATA"
                        )break;
                        IMPlayerPrefManager.SetString(fullKey, value);
                        _keyValueChanged[kv.Key] = false;
                        ++count;
                    }
                    break;
                case CommitLevel.FULL:
                    {
                        commitString += fullKey + " | ";
                        IMPlayerPrefManager.SetString(fullKey, value);
                        _keyValueChanged[kv.Key] = false;
                        ++count;
                    }
                    break;
            }
        }

        // The report is written only when a level that records keys actually committed one.
        if (string.IsNullOrEmpty(commitString) == false)
        {
            InsertCommitReportToPref(commitString);
        }
        Watchdog.Log("Wrote " + count + " key(s)");
    }

    /// <summary>
    /// Saves pending pref changes to disk when forced or when running on Android; elsewhere an
    /// unforced call does nothing.
    /// </summary>
    static public void Flush(bool forceSave = false)
    {
        if (forceSave || Application.platform == RuntimePlatform.Android)
        {
            MPlayerPrefManager.Save();
        }
    }

    /// <summary>
    /// Rebuilds game state from the cache in _restoreSequence order, passing true to each setter as
    /// the restore flag. Returns true only if every key is read, verified and applied without an
    /// exception; the first exception stops the walk and later keys stay unapplied.
    /// </summary>
    public static bool Restore()
    {
        // Runs only when restore on resume is enabled or floor data is already ready.
        if (restoreOnResume == false && Game.floorDataReady == false)
        {
            Watchdog.Log("Restore Failed! Restore operation is not available!");
            return false;
        }

        string currentValue = string.Empty;
        string currentKey = string.Empty;
        string currentData = string.Empty;

        try
        {
            foreach (string key in _restoreSequence)
            {
                currentKey = key;
                // Verified read: a bad checksum throws here and reaches the catch with currentKey
                // naming the entry.
                currentValue = GameStateManager.Read(key);

                switch (key)
                {
                    case "API_CONFIG_JSON":
                        Game.SetConfig(JsonFx.Json.JsonReader.Deserialize<GameJSON.Config>(currentValue), true);
                        break;

                    case "API_DATA_GAME_DATA_ENHANCE":
                        Game.SetGameData(JsonFx.Json.JsonReader.Deserialize<GameJSON.GameData>(currentValue), true);
                        break;
                    case "API_DATA_JSON":
                        Game.SetData(JsonFx.Json.JsonReader.Deserialize<GameJSON.Login.Data>(currentValue), true);
                        break;
                    case "API_DATA_SKILL_JSON":
                        Game.SetNormalSkillsData(JsonFx.Json.JsonReader.Deserialize<string[]>(currentValue), true);
                        break;
                    case "API_DATA_MONSTER_JSON":
                        Game.SetMonstersData(JsonFx.Json.JsonReader.Deserialize<string[]>(currentValue), true);
                        break;
                    case "API_DATA_REFINESKILL_JSON":
                        Game.SetRefineLevelData(JsonFx.Json.JsonReader.Deserialize<string[]>(currentValue), true);
                        break;
                    case "API_DATA_COMBINE_SKILL_JSON":
                        Game.SetCombineNormalSkillsData(JsonFx.Json.JsonReader.Deserialize<string[]>(currentValue), true);
                        break;
                    case "API_DATA_TEAM_SKILL_JSON":
                        Game.SetTeamSkillData(JsonFx.Json.JsonReader.Deserialize<string[]>(currentValue), true);
                        break;
                    case "API_DATA_SPECIAL_EVENT_SKILL_JSON":
                        Game.SetSpecialEventStageData(JsonFx.Json.JsonReader.Deserialize<string[]>(currentValue), true);
                        break;
                    case "API_DATA_STORY_JSON":
                        Game.SetStoriesData(JsonFx.Json.JsonReader.Deserialize<string[]>(currentValue), true);
                        break;
                    case "API_DATA_STAGE_JSON":
                        Game.SetStagesData(JsonFx.Json.JsonReader.Deserialize<string[]>(currentValue), true);
                        break;
                    case "API_DATA_FLOOR_JSON":
                        Game.SetFloorsData(JsonFx.Json.JsonReader.Deserialize<string[]>(currentValue), true);
                        break;
                    case "API_DATA_WORLD_JSON":
                        Game.SetWorldsData(JsonFx.Json.JsonReader.Deserialize<string[]>(currentValue), true);
                        break;
                    case "API_DATA_MULTIPLAYRANKFLOOR_JSON":
                        Game.SetMultiplayRankFloor(JsonFx.Json.JsonReader.Deserialize<GameJSON.MultiplayRankFloor[]>(currentValue), true);
                        break;
                    case "API_DATA_DRAGON_LIST_JSON":
                        Game.SetFeverData(JsonFx.Json.JsonReader.Deserialize<string[]>(currentValue), true);
                        break;
                    case "API_DATA_RUNE_ESSENCE_GENUS_LIST_JSON":
                        Game.SetRuneEssenceGenusData(JsonFx.Json.JsonReader.Deserialize<string[]>(currentValue), true);
                        break;
                    case "PARTY_MODE_BASIC":
                        Game.SetPartyModeBasic(JsonFx.Json.JsonReader.Deserialize<GameJSON.PartyModeBasic>(currentValue), true);
                        break;
                    case "PARTY_MODE_INFO":
                        Game.SetPartyModeInfo(JsonFx.Json.JsonReader.Deserialize<GameJSON.PartyModeInfo>(currentValue), true);
                        break;
                    case "PARTY_MODE_GP_LIST":
                        Game.UpdatePartyGpList(JsonFx.Json.JsonReader.Deserialize<GameJSON.PartyGroupList[]>(currentValue), true);
                        break;
                    case "PARTY_MODE_INFO_REFRESH":
                        Game.RefreshPartyModeInfo(JsonFx.Json.JsonReader.Deserialize<GameJSON.PartyModeInfo>(currentValue), true);
                        break;
                    case "PARTY_MODE_GAMEPLAY_RUNTIME":
                        if (PartyModeManager.GetInstance().isEnabled)
                        {
                            PartyModeManager.GetInstance().SetPartyModeRunTime(currentValue);
                        }
                        break;
                    case "API_DATA_GUILD_LEVELS_JSON":
                        Game.SetGuildLevelData(JsonFx.Json.JsonReader.Deserialize<GameJSON.GuildLevel[]>(currentValue), true);
                        break;
                    case "API_DATA_USER_LIMITATIONS":
                        Game.SetLimitations(JsonFx.Json.JsonReader.Deserialize<GameJSON.Login.Data.Limitations>(currentValue), true);
                        break;

                    case "RUNTIME_USER_JSON":
                        Game.SetUser(JsonFx.Json.JsonReader.Deserialize<GameJSON.BaseJson>(currentValue), true);
                        break;
                    case "RUNTIME_USER_GUILD_MEMBERS":
                        Game.SetUserGuildMembers(JsonFx.Json.JsonReader.Deserialize<string[]>(currentValue), true);
                        break;
                    // Empty means no list was stored; the setter is skipped instead of receiving
                    // the null that StringToIntArray returns for empty input.
                    case "RUNTIME_USER_COMPLETED_STAGES":
                        if (currentValue != string.Empty)
                        {
                            Game.SetCompletedStage(StringToIntArray(currentValue), true);
                        }
                        break;
                    case "RUNTIME_USER_UNLOCKED_STAGES":
                        if (currentValue != string.Empty)
                        {
                            Game.SetUnlockedStage(StringToIntArray(currentValue), true);
                        }
                        break;
                    case "RUNTIME_USER_COMPLETED_FLOORS":
                        if (currentValue != string.Empty)
                        {
                            Game.SetCompletedFloor(StringToIntArray(currentValue), true);
                        }
                        break;
                    case "RUNTIME_USER_PLAYED_FLOORS":
                        if (currentValue != string.Empty)
                        {
                            Game.SetPlayedFloor(StringToIntArray(currentValue), true);
                        }
                        break;
                    case "RUNTIME_USER_LOCKED_FLOORS":
                        if (currentValue != string.Empty)
                        {
                            Game.SetLockedFloor(StringToIntArray(currentValue), true);
                        }
                        break;
                    case "RUNTIME_USER_COLLECTED_MONSTER_IDS":
                        if (currentValue != string.Empty)
                        {
                            Game.SetCollectedMonster(StringToIntArray(currentValue), true);
                        }
                        break;
                    case "RUNTIME_USER_APPEARED_MONSTER_IDS":
                        if (currentValue != string.Empty)
                        {
                            Game.SetAppearedMonster(StringToIntArray(currentValue), true);
                        }
                        break;
                    case "RUNTIME_USER_APPEARED_RUNE_IDS":
                        if (currentValue != string.Empty)
                        {
                            Game.SetAppeaeredRune(StringToIntArray(currentValue), true);
                        }
                        break;
                    case "RUNTIME_DATA_CURRENT_WORLD":
                        if (currentValue != string.Empty)
                        {
                            Game.SetCurrentWorld(int.Parse(currentValue), true);
                        }
                        break;
                    case "RUNTIME_DATA_CURRENT_ZONE":
                        // There is no empty check here, so an empty value makes int.Parse throw
                        // and sends Restore to the catch.
                        Game.SetCurrentZone(int.Parse(currentValue), true);
                        break;
                    case "RUNTIME_DATA_CURRENT_STORY":
                        if (currentValue != string.Empty)
                        {
                            Game.SetCurrentStory(int.Parse(currentValue), true);
                        }
                        break;
                    case "RUNTIME_DATA_CURRENT_STAGE":
                        Game.SetCurrentStage(Game.FindStageById(int.Parse(currentValue)), true);
                        break;
                    case "RUNTIME_DATA_CURRENT_FLOOR":
                        Game.SetCurrentFloor(Game.FindFloorById(int.Parse(currentValue)), true);
                        break;
                    case "RUNTIME_DATA_CURRENT_FLOOR_ENTER_DATA":
                        // The value is the API hash prefix plus JSON, as built by Write. The
                        // prefix is dropped by position and not compared: 15 list entries times 32
                        // characters removes the first 480 characters. A shorter value makes
                        // Substring throw.
                        if (string.IsNullOrEmpty(currentValue) == false)
                        {
                            // Skip Compare hash value.(API_DATA)
                            string compareValue = currentValue;
                            // Only Count is used, to find the cut point, so the length must match
                            // the list in Write.
                            var preBattleCheckList = new List<string>() {
                                "API_DATA_SKILL_JSON",
                                "API_DATA_REFINESKILL_JSON",
                                "API_DATA_MONSTER_JSON",
                                "API_DATA_COMBINE_SKILL_JSON",
                                "API_DATA_TEAM_SKILL_JSON",
                                "API_DATA_SPECIAL_EVENT_SKILL_JSON",
                                "API_DATA_STORY_JSON",
                                "API_DATA_STAGE_JSON",
                                "API_DATA_FLOOR_JSON",
                                "API_DATA_WORLD_JSON",
                                "API_DATA_MULTIPLAYRANKFLOOR_JSON",
                                "API_DATA_MONSTER_SKINS_JSON",
                                "API_DATA_DRAGON_LIST_JSON",
                                "API_DATA_RUNE_ESSENCE_GENUS_LIST_JSON",
                                "API_DATA_GUILD_LEVELS_JSON"
                            };

                            string removeString = compareValue.Substring(32 * preBattleCheckList.Count);

                            Game.SetFloorEnterData(JsonFx.Json.JsonReader.Deserialize<GameJSON.FloorEnter.Data>(removeString), true);
                        }
                        break;
                    case "ARENA_USER_DATA":
                        Game.SetArenaUser(JsonFx.Json.JsonReader.Deserialize<GameJSON.ArenaLogin>(currentValue), true);
                        break;
                    case "ARENA_GAMEPLAY_DATA":
                        Game.SetArenaFloorEnterData(JsonFx.Json.JsonReader.Deserialize<ArenaManager.ArenaFloorEnterObjet>(currentValue), true);
                        break;
                    case "RUNTIME_DATA_CURRENT_FLOOR_WAVES":
                        Game.SetCurrentFloorWaves(JsonFx.Json.JsonReader.Deserialize<GameJSON.Wave[]>(currentValue), true);
                        break;
                    case "RUNTIME_DATA_BUDOBATTLE_INFO":
                        BudoBattleManager.GetInstance().SetBudoBattleInfo(JsonFx.Json.JsonReader.Deserialize<GameJSON.BuDoBattleData>(currentValue), true);
                        break;
                    case "RUNTIME_DATA_CURRENT_FLOOR_HASH":
                        Game.SetFloorHash(currentValue, true);
                        break;
                    case "RUNTIME_DATA_CURRENT_SELECTED_HELPER":
                        // An empty value gives a default Helper, while the override helper below
                        // becomes null instead.
                        if (currentValue == string.Empty)
                            Game.SetCurrentSelectedHelper(new Helper(), true);
                        else
                            Game.SetCurrentSelectedHelper(new Helper(currentValue), true);
                        break;
                    case "RUNTIME_DATA_OVERRIDE_HELPER":
                        if (currentValue == string.Empty)
                            Game.SetOverrideHelper(null, true, false);
                        else
                            Game.SetOverrideHelper(new Helper(currentValue), true, false);
                        break;
                    case "RUNTIME_DATA_CURRENT_TEAM_INDEX":
                        if (currentValue != string.Empty)
                        {
                            Game.SetCurrentTeamIndex(int.Parse(currentValue), true);
                        }
                        break;
                    case "RUNTIME_DATA_OVERRIDE_TEAM":
                        if (string.IsNullOrEmpty(currentValue) == false)
                        {
                            // The team is parsed from its own string form, not by the JSON reader.
                            Game.SetOverrideTeam(new Team(GameJSON.ObjectParser.ParseTeam(currentValue)), true);
                        }
                        break;
                    case "RUNTIME_DATA_MULTIPLAY_SKILL_DRAW":
                        Game.SetSkillLuckyDrawInfo(JsonFx.Json.JsonReader.Deserialize<GameJSON.MultiplaySkillDraw>(currentValue), true);
                        break;
                    case "RUNTIME_DATA_MULTIPLAY_SKILL_RATE":
                        Game.SetSkillLuckyDrawRate(JsonFx.Json.JsonReader.Deserialize<GameJSON.MultiplaySkillGpRate>(currentValue), true);
                        break;

                    case "GAMEPLAY_DATA_CURRENT_WAVE":
                        Game.SetCurrentWaveIndex(int.Parse(currentValue), true);
                        break;
                    case "GAMEPLAY_DATA_ALL":
                        Game.SetGamePlayData(currentValue, true);
                        break;
                    case "GAMEPLAY_DATA_RETRY_TIME":
                        Game.SetMultiplayRetryTimeInfo(currentValue, true);
                        break;
                    case "GAMEPLAY_DATA_DECREASE_CD":
                        Game.runtimeData.gamePlayDecreaseCD = currentValue;
                        break;
                    case "GAMEPLAY_DATA_DUNGEON_WAYPOINT":
                        if (currentValue != string.Empty)
                        {
                            // Stored as comma-separated ints, e.g. "3,7,12" becomes [3, 7, 12].
                            Game.SetGamePlayDungeonWayPointData(StringToIntList(currentValue), true);
                        }
                        break;
                    case "GAMEPLAY_DATA_DUNGEON_TAG":
                        if (currentValue != string.Empty)
                        {
                            // Tags are comma-separated strings, split without trimming.
                            Game.SetGamePlayDungeonTagData(currentValue.Split(',').ToList(), true);
                        }
                        break;
                    case "GAMEPLAY_DATA_OVERRIDE":
                        if (currentValue != string.Empty)
                        {
                            Game.SetGamePlayOverrideData(currentValue, true);
                        }
                        break;
						
		    case "RUNTIME_DATA_MULTIPLAY_DATA":
			if ( currentValue != string.Empty )
			{
			    Game.SetMultiplayData(JsonFx.Json.JsonReader.Deserialize<GameJSON.MultiplayData>(currentValue), true);
			}
			break;
		    case "API_DATA_MONSTER_SKINS_JSON":
		        if (currentValue != string.Empty)
   			    Game.SetMonsterSkinData(JsonFx.Json.JsonReader.Deserialize<string[]>(currentValue), true);
			break;
		    case "RUNTIME_DATA_FLOOR_STARS_DATA":
			if ( currentValue != string.Empty )
			{
			    Game.SetFloorStarsData(JsonFx.Json.JsonReader.Deserialize<string[]>(currentValue), true);
			}
			break;
                }
            }
            Watchdog.Log("Restore Success!");
            // The setter stores the flag and force-saves it.
            restoreOnResume = true;
            return true;
        }
        catch (Exception e)
        {
            // Failure path: restore on resume is turned off and saved at once, and restore
            // reporting is enabled.
            restoreOnResume = false;

            Core.Config.enableRestoreReport = true;
            Watchdog.LogError("Restore Failed! Value Error\n" + e.ToString() + "\n" + e.StackTrace);
            Watchdog.LogError(currentKey);
            Watchdog.LogError(IMPlayerPrefManager.GetString(_cacheKeyPrefix + currentKey, string.Empty));
            FBAppEvent.RestoreGameplayFailed(currentData);

            // Only the failing key is reset. Write still adds a checksum, so the pref is not empty
            // but its value part is. Commit uses FULL and so writes every dirty key, not just this
            // one.
            Write(currentKey, string.Empty);
            Commit();

            return false;
        }
    }

    /// <summary>
    /// Logs each key's verified value; with no catch here, an entry with a bad checksum throws out
    /// of this method.
    /// </summary>
    static public void CacheInfo()
    {
        foreach (string key in _restoreSequence)
        {
            Watchdog.Log(key + "\n" + GameStateManager.Read(key));
        }
    }

    /// <summary>
    /// Builds a JSON-like object of raw stored strings, checksum prefixes included, for every key
    /// except the config and login data. Values are URL-escaped, so quotes and commas inside them
    /// cannot break the outer structure, e.g. {"API_DATA_SKILL_JSON":"&lt;escaped&gt;",...}.
    /// </summary>
    static public string Dump()
    {
        List<string> dumpNodes = new List<string>();
        foreach (string key in _restoreSequence)
        {
            if (key == "API_CONFIG_JSON" || key == "API_DATA_JSON")
            {
                continue;
            }
            dumpNodes.Add("\"" + key + "\":\"" + WWW.EscapeURL(GameStateManager.Read(key,true)) + "\"");
        }
        return "{" + string.Join(",", dumpNodes.ToArray()) + "}";
    }

    /// <summary>
    /// Stores a hash of the current HASH_VERSION and clears the whole cache whenever the stored
    /// hash differs, which covers both a first run with nothing stored and a change of version.
    /// </summary>
    static public void HashVersionValidation()
    {
        string hashVersionInfo = IMPlayerPrefManager.GetString("MH_CACHE_HASH_HASH_VERSION", string.Empty);
        string hashVSign = ZentaTix.Checksum.GetHash(Core.Config.HASH_VERSION.ToString(), Core.Config.HASH_VERSION > 0 ? Core.Config.HASH_VERSION.ToString() : string.Empty);
        if (hashVersionInfo.Equals(hashVSign) == false)
        {
            Watchdog.Log("[Hash Version]Hash not match!Clear Cache");
            RemoveAllCache();
            // Saved only after clearing, so the next call finds a match and leaves the cache
            // alone.
            IMPlayerPrefManager.SetString("MH_CACHE_HASH_HASH_VERSION", (hashVSign));
        }
    }
    /// <summary>
    /// Resets every restore key to an empty value through Write, then commits with FULL, which also
    /// writes any other dirty keys, and turns restore on resume off. Because Write adds a checksum,
    /// each pref afterwards holds the hash of an empty string rather than nothing.
    /// </summary>
    static public void RemoveAllCache()
    {
        foreach (var item in _restoreSequence)
        {
            GameStateManager.Write(item, string.Empty);
        }

        GameStateManager.Commit(CommitLevel.FULL);
        GameStateManager.restoreOnResume = false;
    }

    /// <summary>
    /// Parses "4,9,15" into [4, 9, 15]; empty input gives an empty list. Any piece int.Parse
    /// rejects, such as the empty piece in "1,,2" or after a trailing comma, throws
    /// FormatException.
    /// </summary>
    public static List<int> StringToIntList(string input)
    {
        if (input != string.Empty)
        {
            string[] valueList = input.Split(',');
            List<int> intList = new List<int>();
            foreach (string value in valueList)
            {
                intList.Add(int.Parse(value));
            }
            return intList;
        }

        return new List<int>();
    }

    /// <summary>
    /// Same parsing, but empty input yields null rather than an empty array, so callers check for
    /// empty first.
    /// </summary>
    public static int[] StringToIntArray(string input)
    {
        List<int> valueList = StringToIntList(input);
        return valueList.Count == 0 ? null : valueList.ToArray();
    }

    public static string IntListToString(List<int> input)
    {
        return IntArrayToString(input.ToArray());
    }

    /// <summary>
    /// Inverse of StringToIntList: [4, 9, 15] becomes "4,9,15" and an empty array becomes the empty
    /// string, which parses back to an empty list.
    /// </summary>
    public static string IntArrayToString(int[] input)
    {
        if (input.Length > 0)
        {
            List<string> stringList = new List<string>();

            foreach (int value in input)
            {
                stringList.Add(value.ToString());
            }

            return string.Join(",", stringList.ToArray());
        }

        return string.Empty;
    }

    /// <summary>
    /// Appends a timestamped line to a ';'-separated commit log kept in prefs. The oldest line is
    /// dropped only when the log already holds more than 100, so after the append it holds at most
    /// 101 entries.
    /// </summary>
    public static void InsertCommitReportToPref(string commitString)
    {
        string currentKeys = IMPlayerPrefManager.GetString("REPORT_COMMIT_KEY", string.Empty);
        var logList = MParser.ParseToStringArray(ref currentKeys, ';').ToList();
        // Over 100 lines
        if (logList.Count() > 100) logList.RemoveAt(0);

        string commitInfo = string.Empty;
        commitInfo = string.Format("GameState Commit Date : " + Common.LocalNow + ", Update Key  " + commitString + "\n");

        logList.Add(commitInfo);

        string final = string.Empty;

        // Empty pieces are dropped when rejoining, and each kept entry ends with ';'.
        foreach (string log in logList)
        {
            if (string.IsNullOrEmpty(log) == false)
            {
                final += log;
                final += ";";
            }
        }

        IMPlayerPrefManager.SetString("REPORT_COMMIT_KEY", final);
    }

    /// <summary>
    /// Appends a restore-failure line with the reason, an optional hash pair and the current floor
    /// and stage ids to a short ';'-separated log in prefs. Since the cap test is more than 5, the
    /// log holds at most 6 entries after the append.
    /// </summary>
    public static void InsertReportIntoPref(string key, string oriHash = "", string newHash = "", string otherMsg = "")
    {
        string currentKeys = IMPlayerPrefManager.GetString("REPORT_RESTORE_ERROR_INFO", string.Empty);
        var logList = MParser.ParseToStringArray(ref currentKeys, ';').ToList();
        if (logList.Count() > 5) logList.RemoveAt(0);

        string failInfo = string.Empty;
        int floorId = 0;
        int stageId = 0;
        string hashInfo = string.Empty;
        string detailInfo = string.Empty;

        // The ids stay 0 unless runtime data, current stage and current floor are all present.
        if (Game.runtimeData != null && Game.runtimeData.currentStage != null && Game.runtimeData.currentFloor != null)
        {
            floorId = Game.runtimeData.currentFloor.floorId;
            stageId = Game.runtimeData.currentStage.stageId;
        }
        detailInfo = string.Format(", user current floor ID : " + floorId + " , stage ID : " + stageId);

        // The hash pair is reported only when an original hash is given.
        if (string.IsNullOrEmpty(oriHash) == false)
        {
            hashInfo = ", pp Hash : " + oriHash + ", new hash output: " + newHash;
        }
        failInfo = string.Format("Restore Fail Date : " + Common.LocalNow + ", fail reason : " + key + hashInfo + detailInfo + "\n");
        

        logList.Add(failInfo);

        string final = string.Empty;

        foreach (string log in logList)
        {
            if(string.IsNullOrEmpty(log) == false)
            {
                final += log;
                final += ";";
            }
            
        }

        IMPlayerPrefManager.SetString("REPORT_RESTORE_ERROR_INFO", final);
    }

    /// <summary>
    /// Store Battle Info to Compare GameID->Floor->Stage->BudoInfo
    /// </summary>
    public static void ClonePreBattleInformation()
    {
        // The raw pref strings of these four keys, checksum prefix included, are copied into
        // separate keys named "PRE_BATTLE_INFO_COMPARE" followed by the bare key.
        var preBattleCheckList = new List<string>() {
                "API_DATA_STAGE_JSON",
                "API_DATA_FLOOR_JSON",
                "API_DATA_WORLD_JSON",
                "API_DATA_JSON"
            };

        foreach (string prefKey in preBattleCheckList)
        {
            string compareValue = string.Empty;
            string ppKey = _cacheKeyPrefix + prefKey;
            string storedInfo = string.Empty;
            // Reads Unity PlayerPrefs directly under the prefixed key rather than the in-memory
            // cache; a missing pref yields the empty string.
            storedInfo = PlayerPrefs.GetString(ppKey);

            compareValue += "PP Key : " + ppKey + ", storedInfo is = " + storedInfo; 
            compareValue += "\n";

            PlayerPrefs.SetString("PRE_BATTLE_INFO_COMPARE" + prefKey, compareValue);
        }

    }

}
