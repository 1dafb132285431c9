namespace RalteZa
{
    using UnityEngine;

    using OBDEZA;

    /// <summary>
    /// Draws one monster icon as a quad built from Sprite's shared mesh data. A MeshFilter and a
    /// Renderer are required on the same object.
    /// </summary>
    public class SpriteView : MonoBehaviour
    {
        private Sprite mySprite;
        private Material myMaterial;

        private Mesh mesh;
        private Color[] meshColors;
        private Vector2 meshUV;
        private int[] meshTriangles;

        // Remember the current data that we have set on the view for comparison.
        private string _currentMonsterID = string.Empty;
        private string _currentWorksetName = string.Empty;

        void Awake()
        {
            mesh = new Mesh();
            mesh.hideFlags = HideFlags.DontSave;
            GetComponent<MeshFilter>().mesh = mesh;
            // A copy of the shared static array, so BaseColor changes only this SpriteView.
            meshColors = (Color[])Sprite.defaultMeshColors.Clone();
            UpdateMesh();
        }

        void OnDestroy()
        {
            if (mesh != null)
            {
                Destroy(mesh);
            }
        }

        #region Public functions

        /// <summary>
        /// This function must be called at the last step of manipulating sprite view. It will render newly set sprite monster icon 
        /// materials.
        /// </summary>
        public void UpdateMesh()
        {
            // With no sprite yet, this falls back to the last requested monster and then to the
            // placeholder. SetMonster calls back in here, so the mesh may be rebuilt twice.
            if (mySprite == null)
            {
                if (!this.SetMonster(_currentMonsterID, _currentWorksetName))
                {
                    SetDefaultMonster();
                }
            }

            // Clear comes before assigning vertices, so old triangle indexes never point past the
            // new vertex array.
            mesh.Clear();
            mesh.vertices = Sprite.vertices;
            mesh.normals = Sprite.normal;
            mesh.tangents = Sprite.tangent;
            mesh.colors = meshColors;
            mesh.uv = mySprite.uv;
            mesh.triangles = Sprite.triangles;

            // Check valid material is being located
            if (myMaterial != null)
            {
                if (GetComponent<Renderer>().sharedMaterial != myMaterial)
                {
                    GetComponent<Renderer>().sharedMaterial = myMaterial;
                }
            }
            else
            {
                // Cannot find texture to render.
            }
        }
        public Color BaseColor
        {
            get
            {
                return meshColors[0];
            }
            set
            {
                for (int i = 0; i < meshColors.Length; i++)
                {
                    meshColors[i] = value;
                }

                UpdateMesh();
            }
        }

        /// <summary>
        /// Use monsterID and worksetName to retrieve a match sprite and create a sprite view for display.
        /// </summary>
        /// <param name="monsterID">Monster Identification to uniquely identify each monster</param>
        /// <param name="worksetName">The workset name that this monster belong to</param>
        /// <returns>true-if we find the monster in the specified workset, false-if we cannot find the monster in the specified workset</returns>
        public bool SetMonster(string monsterID, string worksetName)
        {
            // Empty IDs fail here, so on Awake the view falls through to the placeholder.
            if(monsterID == string.Empty || worksetName == string.Empty)
            {
                return false;
            }

            _currentMonsterID = monsterID;
            _currentWorksetName = worksetName;

            // This can switch the controller's cached workset for every other view too.
            mySprite = SpriteController.Instance.GetSpriteForMonsterID(worksetName, monsterID);
            if (mySprite == null)
            {
                return false;
            }

            // Attempt to retrieve the Material using the correct atlas based on atlasIndex read from Sprite
            myMaterial = SpriteController.Instance.GetMaterialForAtlasIndex(worksetName, mySprite.data.atlasIndex);

            UpdateMesh();

            return true;
        }

        public void SetDefaultMonster()
        {
            mySprite = SpriteController.Instance.GetDefaultIconSprite();
            // The workset name is ignored because the default index returns the shared material.
            myMaterial = SpriteController.Instance.GetMaterialForAtlasIndex(string.Empty, SpriteController.SpriteController_Default_Atlas_Index);

            UpdateMesh();
        }
        public Bounds getBounds()
        {
            if (mesh != null)
                return mesh.bounds;
            return new Bounds();
        }
        #endregion
    }
}
