namespace RalteZa
{
    using System; // Action
    using System.Collections.Generic; // For List
    using OBDEZA;
    using UnityEngine;

    /// <summary>
    /// The client would mostly use this class as a query engine for getting a monster's icon
    /// </summary>
    public class SpriteController
    {
        /// <summary>
        /// Lazily created, not thread-guarded. The first access reads the controller config.
        /// </summary>
        private static SpriteController myInstance;
        public static string SpriteController_Config_CSV_Folder_Path = "/+PuzzleMonster+/_MonsterIcons/Resources";
        public static string SpriteController_Config_CSV_File_Name = "MHSpriteControllerConfig";
        
        /// <summary>
        /// Marks the placeholder icon, whose material comes from GetDefaultIconMaterial rather than
        /// from an atlas.
        /// </summary>
        public static int SpriteController_Default_Atlas_Index = -2;

        public static string SpriteList_CSV_Folder_Path = "/+PuzzleMonster+/_MonsterIcons/Resources/MonsterIcons";
        public static string SpriteList_CSV_File_Name_Prefix = "MHSpriteList";
        public static string SpriteList_CSV_File_Name_Suffix = ".csv";

        private MCSVFile myConfigCSV;
        private string myCurrentSpriteListName = string.Empty;

        // Added for Description transition, keep list of sprite list being updated by sprite controller
        public List<string> WorksetNamesInConfig;
        
        // Mutable Members: these will be overwritten depending on which sprite lists we need to load
        private MCSVFile mySpriteListCSV; // Current sprite list in use.
        private string mySpriteListRevision = string.Empty;
        private int myNumOfAtlasInSpriteList;
        /// <summary>
        /// Every icon is assumed to be this many pixels square when UVs are built.
        /// </summary>
        private int myIconDimension = 160; // Monster Icon Default Width and Height = 160x160
        private List<Atlas> myListOfAtlas;
        private Dictionary<string, Sprite> myDictOfSprite;

        private Material cachedDefaultMatetial;

        private SpriteController()
        {
            _ReadConfig();
        }

        //
        // Singleton support
        //
        public static SpriteController Instance
        {
            get
            {
                if (myInstance == null)
                {
                    myInstance = new SpriteController();
                }
                return myInstance;
            }
        }

        /// <summary>
        /// Initialize and read Workset property, such as revision, comment, and number of worksets inside.
        /// Save each workset name to a list.
        /// </summary>
        private void _ReadConfig()
        {
            WorksetNamesInConfig = new List<string>();

            // Attempt to load from Bundle
            if(myConfigCSV == null)
            {
                myConfigCSV = ResourcesManager.RalteZaRM.Singleton.GetSpriteCSV(SpriteController_Config_CSV_File_Name);
            }

            // If the config is missing or empty, WorksetNamesInConfig stays an empty list, so
            // every later lookup is rejected.
            if(myConfigCSV == null || myConfigCSV.NumRow() < 1)
            {
                Debug.LogError("Sprite Controller: The Sprite Controller Config is missing from both Bundle and Resources.");
                return;
            }

            for (int i = 0; i < myConfigCSV.NumRow(); i++)
            {
                // Column 1 of each row holds the workset name.
                WorksetNamesInConfig.Add(myConfigCSV.GetString(i, 1 /*WorksetProp->worksetNameRow*/));
            }
        }

        /// <summary>
        /// Retrieve the list of workset name in sprite controller config.
        /// </summary>
        public List<string> GetListOfSpriteListName()
        {
            return this.WorksetNamesInConfig;
        }

        /// <summary>
        /// Read from the CSV file of a sprite list and build a set of Atlas as specificied in the CSV
        /// </summary>
        /// <param name="spriteListName"></param>
        /// <returns>List of Atlas object, each is built from the saved data in sprite list's CSV.</returns>
        public List<Atlas> ReadAtlasListCSV(string spriteListName)
        {
            if (!WorksetNamesInConfig.Contains(spriteListName))
            {
                Debug.LogError("Sprite Controller: The Sprite List you are asking for = " + spriteListName + " does not listed on Sprite Controller Config File.");
                return null;
            }

            // myCurrentSpriteListName is updated by the callers after this read, so this reuses the
            // cached CSV only when it belongs to the same workset.
            if(mySpriteListCSV == null || myCurrentSpriteListName != spriteListName)
            {
                // Try reading the file from Bundle
                mySpriteListCSV = ResourcesManager.RalteZaRM.Singleton.GetSpriteCSV(SpriteList_CSV_File_Name_Prefix + spriteListName);

                Watchdog.Log("SpriteController: Read Sprite List = " + SpriteList_CSV_File_Name_Prefix + spriteListName );            
            }

            if(mySpriteListCSV == null || mySpriteListCSV.NumRow() < 1)
            {
                Debug.LogError("Sprite Controller: The Sprite List CSV for " + spriteListName + " is missing from either Bundle or Resources.");
                return null;
            }

            // Row 0 holds the revision in column 0 and the atlas count N in column 1. Rows 1 to N
            // each describe one atlas.
            List<Atlas> listOfAtlasFromCSV = new List<Atlas>();

            // Read sprite revision on first row of CSV
            mySpriteListRevision = mySpriteListCSV.GetString(0, 0);

            // Read Atlas Information
            myNumOfAtlasInSpriteList = mySpriteListCSV.GetInt(0, 1);
            for (int i = 1; i < myNumOfAtlasInSpriteList + 1; i++)
            {
                Atlas atlas = new Atlas(new Atlas.AtlasData
                {
                    atlasIndex = mySpriteListCSV.GetInt(i, Atlas.AtlasIndexCol),
                    atlasMainTextureFileName = mySpriteListCSV.GetString(i, Atlas.MainTextureNameCol),
                    atlasAlphaTextureFileName = mySpriteListCSV.GetString(i, Atlas.AlphaTextureNameCol),
                    atlasPath = mySpriteListCSV.GetString(i, Atlas.AtlasPathCol),
                });

                // Get Main Texture
                atlas.mainTexture = ResourcesManager.RalteZaRM.Singleton.GetAtlas(atlas.data.atlasMainTextureFileName);
                // Width and height come from the loaded texture, not the CSV. A single missing
                // main texture makes the whole call return null.
                if (atlas.mainTexture != null)
                {
                    atlas.data.width = atlas.mainTexture.width;
                    atlas.data.height = atlas.mainTexture.height;

                    // Load Alpha Texture
                    atlas.alphaTexture = ResourcesManager.RalteZaRM.Singleton.GetAtlas(atlas.data.atlasAlphaTextureFileName);

                    // Create Material from this atlas and keep it for future retrieval.
                    atlas.AtlasMaterial = CreateMaterial(atlas);

                    listOfAtlasFromCSV.Add(atlas);
                }
                else
                {
                    return null;
                }
            }

            return listOfAtlasFromCSV;
        }

        /// <summary>
        /// Create material from Shader spirte-base with 2 textures inside, those are MainTexture and AlphaTexture.
        /// Note the order in the material. Main texture must be MainTexture which then followed by AlphaTexture.
        /// </summary>
        private Material CreateMaterial(Atlas _atlas)
        {
            // Shader.Find returns null when the shader is not included in the build.
            Material newMaterial = new Material(Shader.Find(Atlas.ShaderName));
            newMaterial.color = Atlas.TextureDefaultColor;
            newMaterial.SetTexture(Atlas.MainTexturePropertyName, _atlas.mainTexture);
            newMaterial.SetTexture(Atlas.AlphaTexturePropertyName, _atlas.alphaTexture);

            return newMaterial;
        }

        /// <summary>
        /// Read the CSV file of a sprite list and build a set of sprite as specified in the CSV.
        /// </summary>
        /// <param name="spriteListName">Name of a sprite list</param>
        /// <returns>
        /// Set of monsterIDs of sprites in the list
        /// </returns>
        public Dictionary<string, Sprite> ReadSpriteListFromCSV(string spriteListName)
        {
            if (!WorksetNamesInConfig.Contains(spriteListName))
            {
                Debug.LogError("Sprite Controller: The Sprite List you are asking for = " + spriteListName + " does not listed on Sprite Controller Config File.");
                return null;
            }

            if(mySpriteListCSV == null || myCurrentSpriteListName != spriteListName)
            {
                mySpriteListCSV = ResourcesManager.RalteZaRM.Singleton.GetSpriteCSV(SpriteList_CSV_File_Name_Prefix + spriteListName);
            }

            if (mySpriteListCSV == null || mySpriteListCSV.NumRow() < 1)
            {
                Debug.LogError("Sprite Controller: The Sprite List CSV is empty.");
                return null;
            }

            // Requires ReadAtlasListCSV to have filled myListOfAtlas first, since UVs need atlas
            // sizes.
            if(myListOfAtlas == null || myListOfAtlas.Count < 0)
            {
                return null;
            }

            Dictionary<string, Sprite> spriteDict = new Dictionary<string, Sprite>();

            // Read number of atlas in sprite list.
            myNumOfAtlasInSpriteList = mySpriteListCSV.GetInt(0, 1);

            // Skip reading rows containing atlas meta-data, which are 1 revision row and numberOfAtlas_row_width rows;
            // the last row is the empty one after the file's final line break (see MCSVFile).
            for (int i = 1 + myNumOfAtlasInSpriteList; i < mySpriteListCSV.NumRow() - 1; i++)
            {
                string _monsterID       = mySpriteListCSV.GetString(i, Sprite.MonsterIDCol);
                int _atlasIndex         = mySpriteListCSV.GetInt(i, Sprite.AtlasIndexCol);
                int _uvOriginX          = mySpriteListCSV.GetInt(i, Sprite.UVOriginXCol);
                int _uvOriginY          = mySpriteListCSV.GetInt(i, Sprite.UVOriginYCol);

                // Validate Atlas Index
                if (_atlasIndex < 1 || _atlasIndex > myListOfAtlas.Count)
                {
                    Debug.LogError("RalteZa-SpriteController : The sprite " + _monsterID + " is located at atlas index = " + _atlasIndex + " but there are only " + myListOfAtlas.Count.ToString() + " atlas.");
                    // A monster ID that appears twice throws ArgumentException from
                    // Dictionary.Add.
                    spriteDict.Add(_monsterID, null);
                }
                else
                {
                    Sprite newSprite = new Sprite(new Sprite.SpriteData
                    {
                        monsterID = _monsterID,
                        atlasIndex = _atlasIndex,
                        uvOrigin = new Sprite.PixelDim
                        {
                            x = _uvOriginX,
                            y = _uvOriginY
                        },
                    });

                    newSprite.UVDimension = new Sprite.PixelDim(myIconDimension, myIconDimension);

                    #region Building the UVs
                    // UVs are the pixel rectangle divided by atlas size. Example: origin (160,320)
                    // on a 1024x1024 atlas with 160-pixel icons gives u from 0.156 to 0.3125 and v
                    // from 0.3125 to 0.469.
                    newSprite.uv = new Vector2[]
                    {
                        new Vector2((1.0f * newSprite.data.uvOrigin.x)                              / (1.0f * myListOfAtlas[_atlasIndex - 1].data.width),   (1.0f * newSprite.data.uvOrigin.y)                                               / (1.0f * myListOfAtlas[_atlasIndex - 1].data.height)),
                        new Vector2((1.0f * (newSprite.data.uvOrigin.x + newSprite.UVDimension.x))  / (1.0f * myListOfAtlas[_atlasIndex - 1].data.width),   (1.0f * newSprite.data.uvOrigin.y)                                               / (1.0f * myListOfAtlas[_atlasIndex - 1].data.height)),
                        new Vector2((1.0f * newSprite.data.uvOrigin.x)                              / (1.0f * myListOfAtlas[_atlasIndex - 1].data.width),   (1.0f * (newSprite.data.uvOrigin.y + newSprite.UVDimension.y))        / (1.0f * myListOfAtlas[_atlasIndex - 1].data.height)),
                        new Vector2((1.0f * (newSprite.data.uvOrigin.x + newSprite.UVDimension.x))  / (1.0f * myListOfAtlas[_atlasIndex - 1].data.width),   (1.0f * (newSprite.data.uvOrigin.y + newSprite.UVDimension.y))        / (1.0f * myListOfAtlas[_atlasIndex - 1].data.height))
                    };
                    #endregion

                    spriteDict.Add(newSprite.data.monsterID, newSprite);
                }
            }
            return spriteDict;
        }

        public Sprite GetSpriteForMonsterID(string worksetName, string monsterID)
        {
            // Switching workset rebuilds both caches. Atlases must be read before sprites because
            // sprite UVs depend on them.
            if(myListOfAtlas == null || myDictOfSprite == null || myCurrentSpriteListName != worksetName)
            {
                Watchdog.Log("SpriteController: Is going to read workset = " + worksetName);
                myListOfAtlas = ReadAtlasListCSV(worksetName);
                myCurrentSpriteListName = worksetName;
                myDictOfSprite = ReadSpriteListFromCSV(worksetName);
            }

            Sprite sprite;
            if(myDictOfSprite != null && myDictOfSprite.TryGetValue(monsterID, out sprite))
            {
                return sprite;
            }
            else
            {
                // Logged both for a monster that is not listed and for a listed one whose sprite
                // is null.
                Watchdog.LogError("RalteZa Sprite Controller: Unable to load monster icon of ID = " + monsterID + " in workset = " + worksetName);
                return null;
            }
        }

        /// <summary>
        /// Use this function to check whether a monster icon is avaialble for use with this monsterID.
        /// ** Note: Expect spriteController to already ready the workset and sprites from csv.
        /// </summary>
        /// <param name="monsterID">Monster Identification to check for icon</param>
        /// <returns>true is if still has the sprite for this monster ID, false if we don't</returns>
        public bool HasSpriteForMontserID(string monsterID)
        {
            // Throws if no workset has been loaded yet, because myDictOfSprite is still null.
            return myDictOfSprite.ContainsKey(monsterID);
        }

        public Material GetMaterialForAtlasIndex(string worksetName, int atlasIndex)
        {
            // Handle case for default sprite
            if(atlasIndex == SpriteController_Default_Atlas_Index)
            {
                return GetDefaultIconMaterial();
            }

            if(myListOfAtlas == null || myCurrentSpriteListName != worksetName)
            {
                myListOfAtlas = ReadAtlasListCSV(worksetName);
                myCurrentSpriteListName = worksetName;
                myDictOfSprite = ReadSpriteListFromCSV(worksetName);
            }

            // Indexes are 1-based, and an out-of-range index throws ArgumentOutOfRangeException.
            if (myListOfAtlas != null)
                return myListOfAtlas[atlasIndex - 1].AtlasMaterial;
            else
                return null;
        }

        /// <summary>
        /// This function should be called when we are about to switch to another SpriteList.
        /// </summary>
        public void ClearCachedSpriteList()
        {
            // The atlas materials have their textures detached so a later list cannot draw stale
            // sheets through them.
            mySpriteListCSV = null;
            if (myListOfAtlas != null)
            {
                myListOfAtlas.ForEach(_atlas =>
                {
                    _atlas.UnloadAtlas();
                });
            }
            myListOfAtlas = null;
            myDictOfSprite = null;
        }

        /// <summary>
        /// Create a defualt monster icon that will be used in case we cannot load the monster icon we are asking for.
        /// Default icon sprite and shader are dynamically created by this function. Therefore, fps will lost if the instance of this
        /// object produce by this function is used in big quantity, such as in a gallery style.
        /// </summary>
        public Sprite GetDefaultIconSprite() 
        {
            // Returns a new instance on every call. Its UVs cover the whole default texture.
            Sprite defaultSprite = new Sprite(new Sprite.SpriteData 
                { 
                    atlasIndex = SpriteController_Default_Atlas_Index, 
                    uvOrigin = new Sprite.PixelDim(0, 0) 
                });
            defaultSprite.UVDimension = new Sprite.PixelDim(myIconDimension, myIconDimension);
            defaultSprite.uv = new Vector2[]
            {
                new Vector2(0, 0),
                new Vector2(1, 0),
                new Vector2(0, 1),
                new Vector2(1, 1)
            };
            return defaultSprite;
        }

        /// <summary>
        /// GCache the default Icon Material to prevent memory leak as we are sharing this icon material to every monster that 
        /// isn't property configed. We could have multiple instances of the icon mesh that are referencing to the same material,
        /// However, if we dynamically create the material here through the code, we would have multiple instance of materials in memory.
        /// Cached material is stored in resources folder.
        /// </summary>
        public Material GetDefaultIconMaterial()
        {
            // Loaded once and shared, so every placeholder icon uses the same material instance.
            if(cachedDefaultMatetial == null)
            {
                cachedDefaultMatetial = Resources.Load<Material>("MonsterIcons/RalteZa-DefaultIconMaterial");
            }
            return cachedDefaultMatetial;
        }
    }
}
