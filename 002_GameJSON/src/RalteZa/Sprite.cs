/*
 * Represents one monster icon: a record holding its id, atlas slot, pixel origin and image path,
 * plus the runtime texture and UV array used to draw it. SpriteData is filled from a JSON
 * dictionary or built directly, then wrapped by a Sprite that owns a Texture2D loaded from the
 * image file on demand and destroyable to free native memory. Static quad vertices, colors and
 * triangle indices give a fixed 100 by 100 mesh layout. ParseToCSV writes fields in the order the
 * static column indices describe, and sprites sort by spriteID.
 */
namespace RalteZa
{
    using System.Text;
    using System.Collections.Generic;
    using OBDEZA;

    using UnityEngine;
    using System.IO;

    public class Sprite : System.IComparable<Sprite>
    {
        public enum VCStatus
        {
            NoChange,
            New,
            Modified
        }

        #region Parse to/from CSV parameters
        public static string Sprite_ID = "spriteID";
        public static string MONSTER_ID = "monsterID";
        public static string IMAGE_FILE_PATH = "imageFilePath";
        public static string Config_Key_Atlas_Index = "atlasIndex";
        public static string Config_Key_UV_Origin = "uvOrigin";
        public static string Config_Key_Content_Hash = "contentHash";
        #endregion

        #region Monster Icon Sprite Mesh properties
        /// <summary>
        /// Corners in order bottom-left, bottom-right, top-left, top-right, the same corner order
        /// SpriteController uses when building a sprite's four UVs.
        /// </summary>
        public static Vector3[] vertices = new Vector3[]
            {
            new Vector3(0, -100, 0),
            new Vector3(100, -100, 0),
            new Vector3(0, 0, 0),
            new Vector3(100, 0, 0)
            };
        /// <summary>
        /// Empty arrays, so meshes built from these carry no normals or tangents.
        /// </summary>
        public static Vector3[] normal = new Vector3[0];
        public static Vector4[] tangent = new Vector4[0];
        public static Color[] defaultMeshColors = new Color[]
            {
            new Color(1.0f, 1.0f, 1.0f, 1.0f),
            new Color(1.0f, 1.0f, 1.0f, 1.0f),
            new Color(1.0f, 1.0f, 1.0f, 1.0f),
            new Color(1.0f, 1.0f, 1.0f, 1.0f)
            };
        /// <summary>
        /// Two triangles, 0-3-1 and 2-3-0, which together cover the whole quad.
        /// </summary>
        public static int[] triangles = new int[]
	    {
		    0, 3, 1, 2, 3, 0
	    };
        #endregion

        public struct PixelDim
        {
            public int x;
            public int y;

            public PixelDim(int _x, int _y)
            {
                this.x = _x;
                this.y = _y;
            }
        }

        public class SpriteData
        {
            public int spriteID;
            public string monsterID = string.Empty;
            /// <summary>
            /// -1 marks an unassigned atlas; SpriteController accepts only 1-based indices up to
            /// its atlas count.
            /// </summary>
            public int atlasIndex = -1;
            public PixelDim uvOrigin = new PixelDim(0, 0);
            
            public string contentHash = string.Empty;

            // For loading an image from a filesystem
            public string imageFilePath;

            public SpriteData() { }

            public static SpriteData ParseFromJSON(Dictionary<string, object> json)
            {
                SpriteData d = new SpriteData();
                // Only cast failures are caught and logged, so the returned SpriteData keeps the
                // fields set before the failing line and defaults after it; a missing key throws
                // KeyNotFoundException to the caller.
                try
                {
                    d.spriteID          = (int)     json[Sprite_ID];
                    d.monsterID         = (string)  json[MONSTER_ID];
                    d.atlasIndex        = (int)     json[Config_Key_Atlas_Index];
                    d.imageFilePath     = (string)  json[IMAGE_FILE_PATH];
                    d.contentHash       = (string)  json[Config_Key_Content_Hash];
                    Dictionary<string, object> uvOrigin = (Dictionary<string, object>)json[Config_Key_UV_Origin];
                    // uvOrigin is a nested object with integer "x" and "y" entries.
                    d.uvOrigin = new PixelDim((int)uvOrigin["x"], (int)uvOrigin["y"]);
                }
                catch (System.InvalidCastException e)
                {
                    Debug.Log("Invalid Cast Exception = " + e.ToString() + ". JSON: Sprite ID = " + json[Sprite_ID] + " Monster ID = " + json[MONSTER_ID] + " Atlas Index = " + json[Config_Key_Atlas_Index] + " Image file path = " + json[IMAGE_FILE_PATH]);
                }

                return d;
            }
        }

        public SpriteData data;
        public Vector2[] uv;

        public Texture2D iconTexture;
        public bool hasThumbnailReady;
        public VCStatus vcStatus;
        public bool isSelected; // This is used to indicate whether this sprite is being selected by the user.

        public PixelDim UVDimension = new PixelDim(0, 0);

        /// <summary>
        /// A 2x2 placeholder; LoadImage later replaces both its size and contents with the decoded
        /// file.
        /// </summary>
        public Sprite(SpriteData d)
        {
            this.data = d;
            iconTexture = new Texture2D(2, 2);
            hasThumbnailReady = false;
            isSelected = false;
        }

        public static Sprite CreateFromTexture(SpriteData d, Texture2D tex)
        {
            Sprite sprite = new Sprite(d);
            sprite.iconTexture = tex;
            return sprite;
        }

        public int GetMonsterIconDimension()
        {
            // Reports 2 until an image is loaded, and throws NullReferenceException after
            // DiscardFullSizeImage.
            return iconTexture.width;
        }

        public int CompareTo(Sprite other)
        {
            // Orders by ascending spriteID only; monsterID plays no part.
            return this.data.spriteID.CompareTo(other.data.spriteID);
        }

        public void PrepareThumbnail()
        {
            if (!hasThumbnailReady)
            {
                // Set before loading, so if the file read throws, later calls return without
                // retrying.
                hasThumbnailReady = true;

                try
                {
                    iconTexture.LoadImage(File.ReadAllBytes(data.imageFilePath));
                }
                catch (System.IO.FileNotFoundException e)
                {
                    throw e;
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Retrieves all pixel data from the origin's lower left corner to its 
        /// upper right corner.
        /// </summary>
        /// <returns>All pixels in a single dimension array</returns>
        public Color32[] getPixels()
        {
            // Reloads from disk on every call, so repeated calls repeat the file read.
            PrepareFullSizeImage();
            return iconTexture.GetPixels32();
        }

        public void PrepareFullSizeImage()
        {
            try
            {
                // Unlike PrepareThumbnail this always reloads and leaves hasThumbnailReady
                // unchanged.
                iconTexture.LoadImage(File.ReadAllBytes(data.imageFilePath));
            }
            catch (System.IO.FileNotFoundException e)
            {
                throw e;
            }
        }

        public void DiscardFullSizeImage()
        {
            // Destroy the native texture, then make iconTexture null.
            if (iconTexture != null)
            {
                // Destroy releases the native texture, which nulling the field alone would not.
                // Afterwards the load methods and GetMonsterIconDimension need a new texture
                // assigned first.
                UnityEngine.Object.Destroy(iconTexture);
            }
            iconTexture = null;
        }

        /// <summary>
        /// SpriteController reads sprite rows with these indices, which match the order ParseToCSV
        /// writes.
        /// </summary>
        public static int MonsterIDCol      = 0;
        public static int AtlasIndexCol     = 1;
        public static int UVOriginXCol      = 2;
        public static int UVOriginYCol      = 3;

        /// <summary>
        /// This functions relies on the writing/reading ordering specified by static integers such as MonsterIDCol.
        /// </summary>
        /// <returns>CSV representation of the sprite in the string format</returns>
        public string ParseToCSV()
        {
            StringBuilder CSV_string = new StringBuilder();
            CSV_string.Append(this.data.monsterID);
            CSV_string.Append(",");
            CSV_string.Append(this.data.atlasIndex);
            CSV_string.Append(",");
            CSV_string.Append(this.data.uvOrigin.x);
            CSV_string.Append(",");
            CSV_string.Append(this.data.uvOrigin.y);
            // Each row ends with a trailing comma; for example monsterID "m01", atlas 2 and origin
            // (160, 320) give "m01,2,160,320,". spriteID, imageFilePath and contentHash are not
            // written.
            CSV_string.Append(",");

            return CSV_string.ToString();
        }
    }
}
