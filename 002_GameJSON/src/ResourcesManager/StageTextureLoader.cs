/*
 * Loads stage background textures, story (AVG) backgrounds and character images, preferring asset
 * bundles and falling back to Resources. A static table turns a scene id into the folder name used
 * in those paths, and several scenes share one name. A lazily created instance keeps every texture
 * it returns in a list so Reset can unload them later. The RGB choice passed to the first Load
 * overload is kept in a static field that the path builder reads later.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ResourcesManager {
    public class StageTextureLoader : MonoBehaviour {

        /// <summary>
        /// Lookups use the indexer, so an id missing from this table throws KeyNotFoundException
        /// when a path is built.
        /// </summary>
        public static Dictionary<int, string> stage_name = new Dictionary<int, string> () {
            {(int)Stage.Scene.Water, "Water" },
            {(int)Stage.Scene.Fire, "Fire" },
            {(int)Stage.Scene.Earth, "Grass" },
            {(int)Stage.Scene.Light, "Light" },
            {(int)Stage.Scene.Dark, "Dark" },
            {(int)Stage.Scene.Tower, "Tower" },
            {(int)Stage.Scene.Dungeon, "Dungeon" },
            {(int)Stage.Scene.Greek, "Greek" },
            {(int)Stage.Scene.Bermuda, "BDuck" },
            {(int)Stage.Scene.TowerTop, "TowerTop" },
            {(int)Stage.Scene.FengShen, "FengShen" },
            {(int)Stage.Scene.Disney, "Disney" },
            {(int)Stage.Scene.BigBang, "BigBang" },
            {(int)Stage.Scene.Laboratory, "Laboratory" },
            {(int)Stage.Scene.Hyakki, "Hyakki" },
            {(int)Stage.Scene.HyakkiInside, "HyakkiInside" },
            {(int)Stage.Scene.Chrismas, "Chrismas" },
            {(int)Stage.Scene.XYSword, "XYSword" },
            {(int)Stage.Scene.TowerFloor1st, "TowerFloor1st" },
            {(int)Stage.Scene.TowerFloor2nd, "TowerFloor2nd" },
            {(int)Stage.Scene.TowerFloor3rd, "TowerFloor3rd" },
            {(int)Stage.Scene.TowerFloor4th, "TowerFloor4th" },
            {(int)Stage.Scene.TowerFloor5th, "TowerFloor5th" },
            {(int)Stage.Scene.Grass, "Grass" },
            {(int)Stage.Scene.PinballShrine, "PinballShrine" },
            {(int)Stage.Scene.Paladin, "Paladin" },
            {(int)Stage.Scene.IcePlace, "IcePlace" },
            {(int)Stage.Scene.KOC, "KOC" },
            {(int)Stage.Scene.COM, "9thFloor"},
            {(int)Stage.Scene.COM_Trap, "9thFloor"},
            {(int)Stage.Scene.COM_Skill, "9thFloor"},
            {(int)Stage.Scene.Dice, "Dice"},
            {(int)Stage.Scene.NewStory, "NewStory"},
            {(int)Stage.Scene.Arena, "Arena"},
            {(int)Stage.Scene.SenGoKu, "SenGoKu"},
            {(int)Stage.Scene.CrashFever, "CrashFever"},
            {(int)Stage.Scene.Pili, "Pili" },
            {(int)Stage.Scene.PiliSecond, "PiliSecond" },
            {(int)Stage.Scene.BlackHoleSnow, "BlackHoleSnow" },
            {(int)Stage.Scene.BlackHoleLava, "BlackHoleLava" },
            {(int)Stage.Scene.BlackHoleGrass, "BlackHoleGrass" },
            {(int)Stage.Scene.BlackHoleTomb, "BlackHoleTomb" },
            {(int)Stage.Scene.KOF, "KOF" },
            {(int)Stage.Scene.OldeLondon, "OldeLondon" },
            {(int)Stage.Scene.Subway, "Subway" },
            {(int)Stage.Scene.Lift, "Lift" },
            {(int)Stage.Scene.FlamingMountain, "FlamingMountain" },
			{(int)Stage.Scene.GuildBattle_1, "GuildBattle" },
			{(int)Stage.Scene.GuildBattle_2, "GuildBattle" },
			{(int)Stage.Scene.GuildBattle_3, "GuildBattle" },
			{(int)Stage.Scene.GuildBattle_4, "GuildBattle" },
            {(int)Stage.Scene.EndlessTower, "EndlessTower" },
            {(int)Stage.Scene.Mine, "Mine" },
            {(int)Stage.Scene.Libra, "Libra" },
            {(int)Stage.Scene.CrashFeverV2, "CrashFeverV2" },
            {(int)Stage.Scene.HeavenArena, "HeavenArena" },
            {(int)Stage.Scene.EastGorteau, "EastGorteau" },
            {(int)Stage.Scene.EastGorteau_Passage, "EastGorteau" },
            {(int)Stage.Scene.DarkTournament, "DarkTournament" },
            {(int)Stage.Scene.DarkTournament_Hell, "DarkTournament" },

			{(int)Stage.Scene.YuYuCave, "YuYuCave" },
            {(int)Stage.Scene.DemonWorld, "DemonWorld" },
            {(int)Stage.Scene.Libra2, "Libra" },
            {(int)Stage.Scene.KillingCave, "KillingCave" },
            {(int)Stage.Scene.SacrificialRuin, "SacrificialRuin" },
            {(int)Stage.Scene.EternalPrison, "EternalPrison" },
            {(int)Stage.Scene.PompeiiCity, "PompeiiCity" },
            {(int)Stage.Scene.PompeiiCity_Zanbato, "PompeiiCity" },
			{(int)Stage.Scene.KonoSuba_Ligne, "KonoSuba" },
			{(int)Stage.Scene.KonoSuba_Girls, "KonoSuba" },
			{(int)Stage.Scene.KonoSuba_Diablo, "KonoSuba" },
            {(int)Stage.Scene.Water_Underground, "Water"},
            {(int)Stage.Scene.Desert, "Desert"},
            {(int)Stage.Scene.MartialConference, "MartialConference"},
            {(int)Stage.Scene.GuildBaseFairyTail, "FairyTailGuild"},
            {(int)Stage.Scene.FairyTailForest, "FairyTailForest"},
            {(int)Stage.Scene.FairyTailForestBoss, "FairyTailForest"},
            {(int)Stage.Scene.Olympos, "Olympos"},
        };

        /// <summary>
        /// Shared between calls: set only by the first Load overload and read by _GetResourcesName
        /// when no file name is given.
        /// </summary>
        public static bool _isRGB = false;
        static StageTextureLoader _instance;

        public List<Texture2D> textureList;

        static StageTextureLoader instance {
            get {
                if (_instance == null && Core.expansionLoaded) {
                    _instance = Common.CreateObject<StageTextureLoader>("[ResourcesManager.SceneTextureLoader]");
                    _instance._Init();
                }

                return _instance;
            }
        }

        /// <summary>
        /// isRGB is stored before loading because the path builder reads it from the static field
        /// rather than from a parameter.
        /// </summary>
        public static Texture2D Load(int id, bool isRGB = true, bool isSpecial = false) {
            _isRGB = isRGB;
            return instance._Load(id, string.Empty, isSpecial);
        }

        public static Texture2D Load(int id, string fileName) {
            return instance._Load(id, fileName, false);
        }

        public static Texture2D LoadAVGBG(Stage stage, bool isExtra = false) {
            // The scene number is padded to two digits, so scene 7 gives "AVG_07" and scene 123
            // gives "AVG_123".
            var id = "AVG_" + string.Format("{0:00}", (int)stage.scene);
            // Libra2 reuses Libra's background and never asks for the extra variant.
            if (stage.scene == Stage.Scene.Libra2) {
                id = "AVG_" + string.Format("{0:00}", (int)Stage.Scene.Libra);
                isExtra = false;
            }
            return instance._LoadAVGBG(id, isExtra);
        }

        public static Texture2D LoadAVGBG(int id, bool isExtra = false) {
			var fullId = "AVG_" + string.Format("{0:00}", id);
			return instance._LoadAVGBG(fullId, isExtra);
        }

        public static Texture2D LoadAVGChar(int id) { 
            var fullId = "AVGChar_" + id;
            return instance._LoadAVGChar(fullId);
        }

		public static void Reset() {
			instance._Reset( );
		}

		void _Init() {
			textureList = new List<Texture2D>();
		}

		void _Reset() {
			// Unloads each stored texture but leaves the entries in the list.
			foreach (Texture2D tex in textureList) {
                if (tex != null) {
				    Resources.UnloadAsset (tex);
                }
			}
		}

		/// <summary>
		/// Bundle first, then Resources; only a found texture is recorded, and a double miss
		/// returns null.
		/// </summary>
		public Texture2D _Load(int id, string fileName, bool isSpecial = false)
		{
		
			Texture2D texture = _LoadFromBundle( id, isSpecial, fileName );

			if (texture != null) {
				return _AddToCache( id, texture );
			}

			texture = _LoadFromResources( id, isSpecial, fileName );

			if (texture != null) {
				return _AddToCache( id, texture );
			}

			return null;
		}

        public Texture2D _LoadAVGBG(string fileName, bool extra = false) {

            Texture2D texture;

            // The "_EXTRA" variant is tried only in bundles; if it is missing, loading continues
            // with the plain name.
            if (extra) {
                texture = BundleManager.LoadMainAsset<Texture2D>(Common.GetPath.AVGBGTexture(fileName+"_EXTRA", true));

                if (texture != null) {

                    return _AddToCache( 0, texture );
                }
            }

            // NOTE: texture 를 에셋 번들에서 불러옴.
            texture = BundleManager.LoadMainAsset<Texture2D>(Common.GetPath.AVGBGTexture(fileName, true));

            if (texture != null) {

                return _AddToCache( 0, texture );
            }

            texture = Resources.Load(Common.GetPath.AVGBGTexture(fileName), typeof(Texture2D)) as Texture2D;

            if (texture != null) {

                return _AddToCache( 0, texture );
            }

            return null;
        }

        public Texture2D _LoadAVGChar(string fileName) {

            // NOTE: texture 를 에셋 번들에서 불러옴
            Texture2D texture = BundleManager.LoadMainAsset<Texture2D>(Common.GetPath.AVGCharTexture(fileName, true));

            if (texture != null) {

                return _AddToCache( 0, texture );
            }

            texture = Resources.Load(Common.GetPath.AVGCharTexture(fileName), typeof(Texture2D)) as Texture2D;

            if (texture != null) {

                return _AddToCache( 0, texture );
            }

            return null;
        }

		public Texture2D _LoadFromBundle( int id, bool isSpecial, string fileName )
		{
			return  BundleManager.LoadMainAsset<Texture2D> (_GetResourcesName(id, isSpecial, true, fileName));
		}

		public Texture2D _LoadFromResources( int id, bool isSpecial, string fileName )
		{
			return Resources.Load(_GetResourcesName(id, isSpecial, false, fileName), typeof(Texture2D)) as Texture2D;
		}

		static string _GetResourcesName( int id, bool isSpecial, bool isBundle = false, string fileName = "" )
		{

			// A non-empty fileName wins and ignores both isSpecial and _isRGB. Otherwise isSpecial
			// selects the special texture path. Both of those later paths use the RGB flag last
			// stored by Load.
			if ( fileName != string.Empty ) {
                return Common.GetPath.SceneTexture(stage_name[id], fileName, isBundle);
            }

			if ( isSpecial ) {

				return Common.GetPath.SceneSpecialTexture(stage_name[id], _isRGB, isBundle);
			}

			return Common.GetPath.SceneTexture(stage_name[id], _isRGB, isBundle);
		}

		/// <summary>
		/// id is not read here. Every non-null texture is appended, so loading the same texture
		/// again adds another entry for Reset to unload.
		/// </summary>
		public Texture2D _AddToCache( int id, Texture2D texture)
		{
			if (texture != null) {

                textureList.Add(texture);
			}
				
			return texture;
		}

    }

}
