/*
 * Keeps one lazily created scene object that loads monster Spine prefabs from asset bundles and
 * caches UI textures in one dictionary per TextureClass. Static entry points forward to that
 * instance, which is created only once Core.expansionLoaded is true; before that, instance is
 * null. UI textures are looked up in the class's dictionary, then in a bundle, then in Resources,
 * and found textures are stored back. Material helpers build texture names from each material's
 * name, assign the results, and later clear them. After clearing, they call
 * Resources.UnloadUnusedAssets.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace ResourcesManager {
	public class SpineLoader : MonoBehaviour {

		/// <summary>
		/// Picks which dictionary caches a UI texture; None and COUNT map to no dictionary, so
		/// textures of those classes are loaded but never cached.
		/// </summary>
		public enum TextureClass
		{
			None = 0,
			GuildExhibit,
			StoryTimeLine,
			StoryList,
			WorldMap,
			Guild,
			Muitlplay,
			PVE,
			Persistent,
			Arena,
			COUNT,
		}

		/// <summary>
		/// Pairs a monster id with the texture cached for it; Clear unloads the texture and drops
		/// the reference.
		/// </summary>
		[System.Serializable]
		public class Slot {

			public Texture2D _texture;
			public int _monsterId;

			public Slot(int monsterId, Texture2D texture) {

				_monsterId = monsterId;
				_texture = texture;

			}

			public Texture2D texture {
				get {
					return _texture;
				}
			}

			public int monsterId {
				get {
					return _monsterId;
				}
			}

			public void Clear () {

				// Any exception from unloading is swallowed, so the reference below is still
				// cleared.
				try{
					Resources.UnloadAsset (_texture);
				}
				catch (System.Exception) {
					
				}

				_texture = null;
			}

		}

		/// <summary>
		/// Describes one UI material whose textures are swapped in and out: the name source, the
		/// cache class, the main texture size and whether a half-size alpha texture is also needed.
		/// </summary>
		[System.Serializable]
		public class LiquidableAssets {
			public TextureClass textureClass;
			public Material material;
			public string overrideName;
			public int textureSize;
			public bool hasAlpha;
		}

		static SpineLoader _instance;


		/// <summary>
		/// Replaced by _Init when the instance is created, so this default is seen only before
		/// then.
		/// </summary>
		int _cacheSize = 10;
		public List<Slot> _cachedSlots = new List<Slot>();

		public Dictionary<string,Texture2D> loadedExhibitBoard = new Dictionary<string, Texture2D>();
		public Dictionary<string,Texture2D> loadedStoryTexture = new Dictionary<string, Texture2D>();
		public Dictionary<string,Texture2D> loadedStoryPanel = new Dictionary<string, Texture2D>();
		public Dictionary<string,Texture2D> loadedWorldMap = new Dictionary<string, Texture2D>();
		public Dictionary<string,Texture2D> guildTexture = new Dictionary<string, Texture2D>();
		public Dictionary<string,Texture2D> loadedMultiplay = new Dictionary<string, Texture2D>();
		public Dictionary<string,Texture2D> loadedPersistent = new Dictionary<string, Texture2D>();
		public Dictionary<string,Texture2D> loadedArena = new Dictionary<string, Texture2D>();

		static SpineLoader instance {
			get {

				// The instance is created at most once and only after Core.expansionLoaded; until
				// then static calls reach a null instance and throw NullReferenceException.
				if (_instance == null && Core.expansionLoaded) {
					_instance = Common.CreateObject<SpineLoader>( "[ResourcesManager.SpineLoader]" );
					_instance._Init();
				}

				return _instance;
			}
		}

		public static void Preload(int monsterId) {
			// Preloading uses the bundle form of the path, the same one _LoadFromBundle reads.
			BundleManager.Preload (_GetResourcesName (monsterId, true));
        }
        
        public static void Preload(List<int> monsterIds) {
			BundleManager.Preload (monsterIds.Select (monsterId => _GetResourcesName (monsterId, true)).ToList());
        }
        
        public static GameObject Load(Monster monster) {
            return Load(monster.monsterId);
        }
        
        public static GameObject Load(Card card) {

            // Ingredient cards show their monster's own Spine; other cards use their skin texture
            // id.
            if (card.isIngredient)
            {
                return Load(card.monsterId);
            }

            return Load(card.skinTextureId);
        }
        
        public static GameObject Load(int id) {
 			return instance._Load (id);
		}
        
        public static void Reset() {
			instance._Reset( );
		}

		void _Init() {
			// Low-end devices keep 15 slots and others keep 30.
			_cacheSize = Native.SystemInformation.IsLowEndDevice ? 15 : 30;
			_cachedSlots = new List<Slot>();
			return;
		}

		void _Reset() {

			_cachedSlots.ForEach(delegate(Slot slot) {
				slot.Clear();
			});

			_cachedSlots.Clear();
			return;
		}


		/// <summary>
		/// Looks only in asset bundles; a miss returns null without trying Resources.
		/// </summary>
		public GameObject _Load(int id)
		{

			GameObject gameObj = _LoadFromBundle( id );

			if (gameObj != null) {
				Watchdog.Log("Monster Spine # "  + id + " found from bundle ");

				return gameObj;
			}

			return null;
		}

		public Texture2D _LoadFromCache(int id)
		{
			List<Slot> slots = _cachedSlots.Where(slot => slot.monsterId == id).ToList();

			if (slots.Count > 0)
			{
				return slots.First().texture;
			}

			return null;
		}

		public GameObject _LoadFromBundle( int id ){
			return  BundleManager.LoadMainAsset<GameObject> (_GetResourcesName(id, true));
		}

		public Texture2D _LoadFromResources( int id )
		{
			return Resources.Load(_GetResourcesName(id), typeof(Texture2D)) as Texture2D;
		}

		static string _GetResourcesName( int monsterId, bool isBundle = false )
		{
			return Common.GetPath.MonsterSpine(monsterId, isBundle);
		}

		/// <summary>
		/// Once the list holds _cacheSize slots, the oldest slot at index 0 is unloaded and removed
		/// before the new one is added. Any older slot with the same id is then filtered out, so
		/// each id appears once and the newest entry is always last. Example: with a size of 15 and
		/// 15 slots, adding id 7 evicts slot 0, leaving 14. If id 7 was among them, that slot goes
		/// too, leaving 13, and the new slot makes 14.
		/// </summary>
		public Texture2D _AddToCache( int id, Texture2D texture)
		{
			if (texture != null) {

				if (_cachedSlots.Count >= _cacheSize)
				{
					_cachedSlots[0].Clear();
					_cachedSlots.RemoveAt(0);
				}

				_cachedSlots = _cachedSlots.Where(Slot => Slot.monsterId != id).ToList();

				_cachedSlots.Add (new Slot (id, texture));
			}

			return texture;
		}

		void _UnloadCardIconMaterials ()
		{
			Watchdog.Log ("Unload Monster Icon Materials");
			RalteZa.SpriteController.Instance.ClearCachedSpriteList ();
			Resources.UnloadUnusedAssets();
		}

		void _UnloadCardIconMaterials2 ()
		{
			RalteZa.SpriteController.Instance.ClearCachedSpriteList ();

			Resources.UnloadUnusedAssets();
		}

		public static Texture2D LoadUITextureSprite(string textureName, TextureClass textureClass, bool isForceUpdate = false) {
			return instance._LoadUITextureSprite (textureName, textureClass, isForceUpdate);
		}


		/// <summary>
		/// A forced update drops the cached entry first, so the lookup below misses and the texture
		/// is reloaded. A cached null value also counts as a miss. The bundle path is tried before
		/// the Resources path, and only a non-null result is stored.
		/// </summary>
		Texture2D _LoadUITextureSprite(string textureName, TextureClass textureClass, bool isForceUpdate = false) {

			var loadedDict = _GetLoadedDict (textureClass);
			if (isForceUpdate && loadedDict != null && loadedDict.ContainsKey (textureName)) {
				loadedDict.Remove (textureName);
			}

			if (loadedDict != null && loadedDict.ContainsKey (textureName) && loadedDict [textureName] != null) {
				return loadedDict [textureName];
			}

			var path  = Common.GetPath.UITexture (textureName, true);
			var sprite  = BundleManager.LoadMainAsset<Texture2D> (path);

			if (sprite == null) {
				sprite = Resources.Load (Common.GetPath.UITexture (textureName), typeof(Texture2D)) as Texture2D;
			}

			if (sprite != null && loadedDict != null) {
				loadedDict [textureName] = sprite;
			}

			return sprite;
		}

		public static void UnloadUITextureSprite(TextureClass textureClass) {
			instance._UnloadUITextureSprite (textureClass);
		}

		/// <summary>
		/// Callers that clear several classes pass unload false so Resources.UnloadUnusedAssets can
		/// run once afterwards.
		/// </summary>
		public void _UnloadUITextureSprite (TextureClass textureClass, bool unload = true) {

			var loadedDict = _GetLoadedDict (textureClass);
			if (loadedDict != null) {
				loadedDict.Clear ();
			}

			if (unload)
				Resources.UnloadUnusedAssets ();
		}

		public static void LoadUIMaterialsTextures (LiquidableAssets[] assets, bool forceUpdate = false) {
			instance._LoadUIMaterialsTextures (assets, forceUpdate);
		}

		public void _LoadUIMaterialsTextures (LiquidableAssets[] assets, bool forceUpdate = false) {

			// Without forceUpdate, the setup is skipped only when every material already has a
			// main texture.
			if (!forceUpdate && !_ShouldSetupMaterials (assets))
				return;

			foreach (LiquidableAssets asset in assets) {

				string  materialName;
				if (string.IsNullOrEmpty (asset.overrideName)) {
					materialName = asset.material.name;
				} else {
					materialName = asset.overrideName;
				}

				// Keeps the text before the last '-'. For a material named "Foo-Mat" with
				// textureSize 1024, this yields "Foo-T1024_RGB4", and the alpha texture is
				// "Foo-T512_Alpha8". A name with no '-' makes LastIndexOf return -1, and Substring
				// throws ArgumentOutOfRangeException.
				materialName = materialName.Substring (0, materialName.LastIndexOf ("-"));

				var tex = _LoadUITextureSprite (materialName + "-T" + asset.textureSize + "_RGB4", asset.textureClass, forceUpdate);
				if (tex != null) {
					asset.material.SetTexture ("_MainTex", tex);
				}

				if (asset.hasAlpha) {
					var alphaTex = _LoadUITextureSprite (materialName + "-T" + (asset.textureSize / 2) + "_Alpha8", asset.textureClass, forceUpdate);
					if (alphaTex != null) {
						asset.material.SetTexture ("_AlphaTex", alphaTex);
					}
				}

			}
		}

		public bool _ShouldSetupMaterials (LiquidableAssets[] assets) {
			foreach (LiquidableAssets asset in assets) {
				if (asset.material.mainTexture == null) {
					return true;
				}
			}
			return false;
		}

		public static void UnloadUIMaterialsTextures (LiquidableAssets[] assets, bool clearData = true) {
			instance._UnloadUIMaterialsTextures (assets, clearData);
		}

		void _UnloadUIMaterialsTextures (LiquidableAssets[] assets, bool clearData) {

			// Unloading goes ahead if any material still has a main texture; if none does, nothing
			// is cleared.
			if (!_ShouldUnloadMaterials (assets))
				return;

			foreach (LiquidableAssets asset in assets) {
				asset.material.mainTexture = null;
				if (asset.hasAlpha) {
					asset.material.SetTexture ("_AlphaTex", null);
				}
				if (clearData) {
					// Each asset clears its whole class dictionary, not just its own entries; the
					// single UnloadUnusedAssets call below then frees what is no longer
					// referenced.
					_UnloadUITextureSprite (asset.textureClass, false);
				}
			}
			Resources.UnloadUnusedAssets ();
		}

		public static void UnloadAllUITextureSprite () {
			instance._UnloadAllUITextureSprite ();
		}

		public void _UnloadAllUITextureSprite () {
			// Walks the real classes from GuildExhibit to Arena, skipping the None and COUNT
			// markers. Unlike the unload methods above, it never calls
			// Resources.UnloadUnusedAssets.
			for (int i=(int)TextureClass.None + 1;i<(int)TextureClass.COUNT;++i) {
				var loadedDict = _GetLoadedDict ((TextureClass)i);
				if (loadedDict != null) {
					loadedDict.Clear ();
				}
			}
			RalteZa.SpriteController.Instance.ClearCachedSpriteList ();
		}

		bool _ShouldUnloadMaterials (LiquidableAssets[] assets) {
			foreach (LiquidableAssets asset in assets) {
				if (asset.material.mainTexture != null) {
					return true;
				}
			}
			return false;
		}

		Dictionary<string,Texture2D> _GetLoadedDict (TextureClass textureClass) {
			switch (textureClass) {
				case TextureClass.GuildExhibit: return loadedExhibitBoard;
				case TextureClass.StoryTimeLine: return loadedStoryTexture;
				case TextureClass.StoryList: return loadedStoryPanel;
				case TextureClass.WorldMap: return loadedWorldMap;
				case TextureClass.Guild: return guildTexture;
				case TextureClass.Muitlplay: return loadedMultiplay;
				case TextureClass.Persistent: return loadedPersistent;
				case TextureClass.Arena: return loadedArena;
			}
			return null;
		}



	} //SpineLoader

} //ResourcesManager
