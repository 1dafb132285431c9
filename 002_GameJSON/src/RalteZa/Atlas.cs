namespace RalteZa
{
    using System.Text;
    using System.Collections.Generic;

    using UnityEngine;

    using OBDEZA;

    /// <summary>
    /// One texture sheet of monster icons, with its parsed configuration, its main and alpha
    /// textures and the material that draws them.
    /// </summary>
    public class Atlas
    {
        public enum VCStatus
        {
            NoChange,
            New,
            Modified
        }

        #region Parse to/from CSV parameters
        public static string Config_Key_Atlas_Index = "atlasIndex";
        public static string Config_Key_Main_Tex_Name = "atlasMainTextureFileName";
        public static string Config_Key_Alpha_Tex_Name = "atlasAlphaTextureFileName";
        public static string Config_Key_Atlas_Path = "atlasPath";
        public static string Config_Key_Width = "width";
        public static string Config_Key_Height = "height";
        public static string Config_Key_Number_Of_Expected_Icon = "numberOfIconExpected";
        public static string Config_Key_VC_Status = "vcStatus";
        #endregion

        #region Atlas Texture Default Value
        public static int alphaTextureWidth = 512;
        public static int alphaTextureHeight = 512;
        public static TextureFormat alphaTextureFormat = TextureFormat.Alpha8;
        public static string ShaderName = "Sam/Tk2dAlphaTexture";
        public static Color TextureDefaultColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        public static string MainTexturePropertyName = "_MainTex";
        public static string AlphaTexturePropertyName = "_AlphaTex";
        #endregion

        public AtlasData data;
        public Material AtlasMaterial;
        public Texture2D mainTexture;
        public Texture2D alphaTexture;
        public VCStatus vcStatus;

        public static int AtlasIndexCol = 0;
        public static int MainTextureNameCol = 1;
        public static int AlphaTextureNameCol = 2;
        public static int AtlasWidthCol = 3;
        public static int AtlasPathCol = 4;

        public class AtlasData
        {
            public int atlasIndex;
            public string atlasMainTextureFileName;
            public string atlasAlphaTextureFileName;
            public string atlasPath;
            public int numberOfIconExpected;
            public VCStatus vcStatus;
            public int width;
            public int height;

            public AtlasData() { }

            /// <summary>
            /// Every key except the expected icon count must be present; a missing one throws
            /// KeyNotFoundException, and a value of the wrong type throws InvalidCastException.
            /// </summary>
            public static AtlasData ParseFromJSON(Dictionary<string, object> json)
            {
                AtlasData d = new AtlasData();

                d.width = (int)json[Config_Key_Width];
                d.height = (int)json[Config_Key_Height];
                d.atlasIndex = (int)json[Config_Key_Atlas_Index];
                d.atlasMainTextureFileName = (string)json[Config_Key_Main_Tex_Name];
                d.atlasAlphaTextureFileName = (string)json[Config_Key_Alpha_Tex_Name];
                d.atlasPath = (string)json[Config_Key_Atlas_Path];
                try
                {
                    // A missing count is logged as an error and replaced by 144 instead of failing
                    // the whole atlas.
                    d.numberOfIconExpected = (int)json[Config_Key_Number_Of_Expected_Icon];
                }
                catch (KeyNotFoundException)
                {
                    Debug.LogError("[RalteZa-Atlas] Cannot find number of expected icon for atlas. Missing Key Value Pair = " + Config_Key_Number_Of_Expected_Icon);

                    // Default number of expected icons
                    d.numberOfIconExpected = 144;
                }
                // The stored text must match a VCStatus member name exactly, or Enum.Parse throws.
                d.vcStatus = (VCStatus)System.Enum.Parse(typeof(VCStatus), (string)json[Config_Key_VC_Status]);

                return d;
            }
        }

        public Atlas(AtlasData d)
        {
            this.data = d;
        }

        /// <summary>
        /// This functions relies on the writing/reading ordering specified by static integers such as AtlasIndexCol.
        /// </summary>
        /// <returns>CSV representation of the atlas in the string format</returns>
        public string ParseToCSV()
        {
            StringBuilder CSV_string = new StringBuilder();
            CSV_string.Append(this.data.atlasIndex);
            CSV_string.Append(",");
            CSV_string.Append(this.data.atlasMainTextureFileName);
            CSV_string.Append(",");
            CSV_string.Append(this.data.atlasAlphaTextureFileName);
            CSV_string.Append(",");
            CSV_string.Append(this.data.width);
            CSV_string.Append(",");
            CSV_string.Append(this.data.atlasPath);
            CSV_string.Append(",");

            return CSV_string.ToString();
        }
        
        /// <summary>
        /// AtlasMaterial must already be set, or this throws a NullReferenceException.
        /// </summary>
        public void UnloadAtlas()
        {
            // Need to do this steop to complete get rid of atlas.
            // If not, the sprite will render anothe sprite instead of the correct one.
            AtlasMaterial.SetTexture(MainTexturePropertyName, null);
            AtlasMaterial.SetTexture(AlphaTexturePropertyName, null);

            mainTexture = null;
            alphaTexture = null;
        }

        /// <summary>
        /// Compare this atlas against the list of Sprite whether this atlas has Modified sprite or not.
        /// If the atlas has sprite set to Modified and match the same index, it will indicate here as true value.
        /// If the atlas doesn't have any match or any sprite set to Modified. It will be indicated as false. 
        /// </summary>
        /// <param name="listOfSprite">List of sprite that in the workset to compare with.</param>
        /// <returns>If there are sprite inside set to Modified that has the same atlas index as this atlas</returns>
        public bool isThisAtlasContainsModifiedChanges(List<Sprite> listOfSprite)
        {
            bool _isModifyExists = false;

            // Get all sprites that have the same atlas index as the one defined in this atlas.
            List<Sprite> spriteListWithAtlasIndex = listOfSprite.FindAll((Sprite _sprite) => _sprite.data.atlasIndex == this.data.atlasIndex);

            // Check each sprite in the list if any sprite has Modified flag inside.
            spriteListWithAtlasIndex.ForEach((Sprite _sprite) =>
            {
                if (_sprite.vcStatus == Sprite.VCStatus.Modified)
                {
                    _isModifyExists = true;
                }
            });

            return _isModifyExists;
        }
    }
}
