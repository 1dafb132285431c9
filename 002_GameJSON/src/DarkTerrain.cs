/// <summary>
/// Builds and animates a scrolling dark stage. Awake points the shared background material at the
/// labyrinth's stage textures and registers this instance as MyTerrain.instance. Create then sets
/// speed, fog and camera range, lays the road and two rows of towers, and stacks background layers
/// and two crystal sprites through GUI3DLib, parenting everything it creates under MyTerrain.myT.
/// Update bobs the two crystals around positions that only Create records, and Create enables the
/// component as its final step.
/// </summary>
public class DarkTerrain : RepeatTerrain {
    public UnityEngine.Transform backGround1T;
    public UnityEngine.Transform backGround2T;
    public UnityEngine.Transform backGround3T;
    public UnityEngine.Transform backGround4T;
    public UnityEngine.Transform backGround5T;
    private UnityEngine.Transform crystal1_T;
    private UnityEngine.Transform crystal2_T;
    private UnityEngine.Vector3 crystal1OriPos;
    private UnityEngine.Vector3 crystal2OriPos;
    private void Awake() {
        // The change goes on the shared material, so every renderer using it also picks up these
        // textures, including the background clones that Create instantiates from backGround1T.
        UnityEngine.Material material = backGround1T.GetComponent<UnityEngine.Renderer>().sharedMaterial;
        material.SetTexture("_MainTex", Labyrinth.instance.stage_RGB4);
        material.SetTexture("_AlphaTex", Labyrinth.instance.stage_A8);
        this.SetRoadTexture();
        MyTerrain.instance = this;
    }
    protected void CreateRoad() {
        // Four segments are spaced 16.38 apart along z from 3.2845, giving z = 3.2845, 19.6645,
        // 36.0445 and 52.4245; _highestFloorID records index 3 as the last of them.
        this.floor_T = new UnityEngine.Transform[4];
        this._highestFloorID = 3;
        for (int i = 0; i < 4; i++) {
            this.floor_T[i] = UnityEngine.Object.Instantiate(this.roadPrefab, new UnityEngine.Vector3(-10f, 8f, 3.2845f + 16.38f * i), UnityEngine.Quaternion.Euler(-90f, 0f, 0f));
            this.floor_T[i].localScale = new UnityEngine.Vector3(0.35f, 0.3f, 0.3f);
            this.floor_T[i].parent = MyTerrain.myT;
        }
    }
    public override void Create() {
        // MyTerrain.myT must be set before CreateRoad and the loops below, because every created
        // object is parented to it.
        MyTerrain.myT = base.transform;
        MyTerrain.moveSpeed = 5f;
        MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;
        LabyrinthCamera.thisCamera.farClipPlane = 500f;
        UnityEngine.RenderSettings.fog = true;
        UnityEngine.RenderSettings.fogColor = new UnityEngine.Color(0.07450981f, 0.019607844f, 0.07058824f, 1f);
        this.CreateRoad();
        // Towers sit 4.462963 on either side of the road's x of -10: -10 - 4.462963 = -14.462963
        // on the left and -10 + 4.462963 = -5.537037 on the right. Each row steps along z by
        // towerZDifference.
        for (int i = 0; i < this.leftTower_Ts.Length; i++) {
            this.leftTower_Ts[i] = UnityEngine.Object.Instantiate(this.towerPrefab, new UnityEngine.Vector3(-14.462963f, 7.7f, 4.2845f + (float)i * this.towerZDifference), UnityEngine.Quaternion.Euler(-90f, 0f, 0f));
            this.leftTower_Ts[i].localScale *= 20f;
            this.leftTower_Ts[i].parent = MyTerrain.myT;
        }
        for (int j = 0; j < this.rightTower_Ts.Length; j++) {
            this.rightTower_Ts[j] = UnityEngine.Object.Instantiate(this.towerPrefab, new UnityEngine.Vector3(-5.537037f, 7.7f, 4.2845f + (float)j * this.towerZDifference), UnityEngine.Quaternion.Euler(-90f, 0f, 0f));
            this.rightTower_Ts[j].localScale *= 20f;
            this.rightTower_Ts[j].parent = MyTerrain.myT;
        }
        // Each addGO is preceded by its own changeDepth call, and the last call sets the value
        // back to 5 once all layers are placed.
        GUI3DLib.changeDepth(50f);
        GUI3DLib.addGO(-0.0005f, 0f, 1.001f, 0.7f, UnityEngine.Object.Instantiate(this.backGround1T)).parent = MyTerrain.myT;
        GUI3DLib.changeDepth(30f);
        // Both crystals are clones of backGround4T. Their starting world positions are stored so
        // that Update can offset from them rather than drift.
        this.crystal1_T = GUI3DLib.addGO(0.7f, 0.07f, 0.173f, 0.223f, UnityEngine.Object.Instantiate(this.backGround4T));
        this.crystal1_T.parent = MyTerrain.myT;
        this.crystal1OriPos = this.crystal1_T.position;
        GUI3DLib.changeDepth(38f);
        this.crystal2_T = GUI3DLib.addGO(0.1f, 0.08f, 0.173f, 0.223f, UnityEngine.Object.Instantiate(this.backGround4T));
        this.crystal2_T.parent = MyTerrain.myT;
        this.crystal2OriPos = this.crystal2_T.position;
        GUI3DLib.changeDepth(46f);
        GUI3DLib.addGO(-0.0005f, 0f, 1.001f, 0.7f, UnityEngine.Object.Instantiate(this.backGround3T)).parent = MyTerrain.myT;
        GUI3DLib.changeDepth(44f);
        GUI3DLib.addGO(-0.0005f, 0f, 1.001f, 0.7f, UnityEngine.Object.Instantiate(this.backGround5T)).parent = MyTerrain.myT;
        GUI3DLib.changeDepth(36f);
        GUI3DLib.addGO(-0.0005f, 0f, 1.001f, 0.7f, UnityEngine.Object.Instantiate(this.backGround2T)).parent = MyTerrain.myT;
        GUI3DLib.changeDepth(5f);
        base.enabled = true;
    }
    private void Update() {
        // Dividing by 5 gives a vertical swing of ±0.2 units with a period of 2π seconds. Crystal
        // 2 uses Cos with a 0.2 phase shift so the two move out of step. At time 0, crystal 1 sits
        // at its stored y while crystal 2 sits about 0.196 above its own.
        this.crystal1_T.position = new UnityEngine.Vector3(this.crystal1OriPos.x, UnityEngine.Mathf.Sin(UnityEngine.Time.time) / 5f + this.crystal1OriPos.y, this.crystal1OriPos.z);
        this.crystal2_T.position = new UnityEngine.Vector3(this.crystal2OriPos.x, UnityEngine.Mathf.Cos(UnityEngine.Time.time + 0.2f) / 5f + this.crystal2OriPos.y, this.crystal2OriPos.z);
    }
}
