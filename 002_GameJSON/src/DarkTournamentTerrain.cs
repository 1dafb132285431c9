/// <summary>
/// Sets up a tournament arena backdrop and runs the animated transition between waves. Create loads
/// stage textures into the materials and builds two interchangeable backgrounds, three pulsing
/// effect overlays, a light overlay, a spirit ball under its own parent and six mask pieces, all
/// under MyTerrain.myT on layer 10, with most of them hidden. MoveToNextPoint starts
/// ArenaEnterBossWave on the last displayed wave and ArenaChange on any other wave. Both coroutines
/// finish by removing _UpdateMove from UpdateControl.myEvent and calling
/// Labyrinth.instance.EnterBattleZone(true).
/// </summary>
public class DarkTournamentTerrain : RepeatTerrain {
    public UnityEngine.Material[] effect_Mat = new UnityEngine.Material[3];
    public UnityEngine.Material bg_Mat;
    public UnityEngine.Material bg2_Mat;
    private UnityEngine.GameObject bg;
    private UnityEngine.GameObject bg2;
    private UnityEngine.GameObject[] effect_Obj = new UnityEngine.GameObject[3];
    public UnityEngine.Material light_Mat;
    private UnityEngine.GameObject godLight;
    public UnityEngine.GameObject yuyuVSPrefab;
    private YuYuVS yuyuVS;
    public UnityEngine.Material spiritBallMat;
    private UnityEngine.Transform spiritBall;
    private UnityEngine.GameObject spiritBallParent;
    public UnityEngine.Transform masks;
    public UnityEngine.Transform mask;
    public UnityEngine.GameObject fog;
    public UnityEngine.GameObject spirit;
    public UnityEngine.GameObject spiritFront;
    public UnityEngine.GameObject smoke;
    public override void Create() {
        MyTerrain.myT = base.transform;
        LabyrinthCamera.thisCamera.farClipPlane = 500f;
        // The current stage's scene value is the key for loading the background and spirit-ball
        // textures. The effect textures below are loaded with a fixed id instead.
        int scene = (int)Game.runtimeData.currentFloor.stage.scene;
        this.bg_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(scene, "Tk2D_Terrain_T1024_RGB4"));
        GUI3DLib.changeDepth(60f);
        // The lines that follow treat JO.tmpT and JO.tmpGO as the picture that addPic just
        // created, so no other addPic call may come between them.
        UnityEngine.Transform transform = GUI3DLib.addPic(0f, 0f, 1f, 1f, this.bg_Mat, new Float4(0f, 0f, 1f, 1f));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        // Both backgrounds get the same 1.25 vertical stretch and 14-unit lift, so they overlap
        // exactly and can be swapped simply by toggling their active state.
        JO.tmpT.localScale = new UnityEngine.Vector3(1f, 1.25f, 1f);
        JO.tmpT.localPosition += new UnityEngine.Vector3(0f, 14f, 0f);
        this.bg = JO.tmpGO;
        this.bg2_Mat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(scene, "Tk2D_Terrain_2_T1024_RGB4"));
        GUI3DLib.changeDepth(60f);
        transform = GUI3DLib.addPic(0f, 0f, 1f, 1f, this.bg2_Mat, new Float4(0f, 0f, 1f, 1f));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        JO.tmpT.localScale = new UnityEngine.Vector3(1f, 1.25f, 1f);
        JO.tmpT.localPosition += new UnityEngine.Vector3(0f, 14f, 0f);
        this.bg2 = JO.tmpGO;
        GUI3DLib.changeDepth(6f);
        // The same texture fills all four slots of each effect material.
        this.effect_Mat[0].SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaEffect"));
        this.effect_Mat[0].SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaEffect"));
        this.effect_Mat[0].SetTexture("_MainTexTop", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaEffect"));
        this.effect_Mat[0].SetTexture("_AlphaTexTop", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaEffect"));
        transform = GUI3DLib.addPic(0f, 0f, 1f, 1f, this.effect_Mat[0], new Float4(0f, 0f, 1f, 1f));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        // The effect object is taken from the transform that addPic returns, while its parent and
        // layer are set through JO.tmpT and JO.tmpGO.
        this.effect_Obj[0] = transform.gameObject;
        this.effect_Mat[1].SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaEffect2"));
        this.effect_Mat[1].SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaEffect2"));
        this.effect_Mat[1].SetTexture("_MainTexTop", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaEffect2"));
        this.effect_Mat[1].SetTexture("_AlphaTexTop", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaEffect2"));
        transform = GUI3DLib.addPic(0f, 0f, 1f, 1f, this.effect_Mat[1], new Float4(0f, 0f, 1f, 1f));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        this.effect_Obj[1] = transform.gameObject;
        this.effect_Mat[2].SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaEffect3"));
        this.effect_Mat[2].SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaEffect3"));
        this.effect_Mat[2].SetTexture("_MainTexTop", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaEffect3"));
        this.effect_Mat[2].SetTexture("_AlphaTexTop", ResourcesManager.StageTextureLoader.Load(56, "HeavenArenaEffect3"));
        transform = GUI3DLib.addPic(0f, 0f, 1f, 1f, this.effect_Mat[2], new Float4(0f, 0f, 1f, 1f));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        this.effect_Obj[2] = transform.gameObject;
        // Reading .material gives each renderer its own material instance. Setting alpha to 0 and
        // deactivating the overlays lets ArenaChange fade them in from fully transparent.
        for (int i = 0; i < this.effect_Mat.Length; i++) {
            this.effect_Obj[i].GetComponent<UnityEngine.MeshRenderer>().material.color = new UnityEngine.Color(1f, 1f, 1f, 0f);
            this.effect_Obj[i].SetActive(false);
        }
        YuYuVS.Create(0, 0);
        // The light overlay starts inactive and scaled tenfold. Alpha 0 is written to light_Mat
        // itself, so ArenaEnterBossWave's fade begins from invisible.
        GUI3DLib.addPic(0f, 0f, 1f, 1f, this.light_Mat, new Float4(0f, 0f, 1f, 1f));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        JO.tmpGO.SetActive(false);
        JO.tmpT.localScale = new UnityEngine.Vector3(10f, 10f, 10f);
        this.godLight = JO.tmpGO;
        this.light_Mat.color = new UnityEngine.Color(this.light_Mat.color.r, this.light_Mat.color.g, this.light_Mat.color.b, 0f);
        this.spiritBallMat.SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(scene, "SpiritBall"));
        this.spiritBallMat.SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(scene, "SpiritBall"));
        this.spiritBallMat.SetTexture("_MainTexTop", ResourcesManager.StageTextureLoader.Load(scene, "SpiritBall"));
        this.spiritBallMat.SetTexture("_AlphaTexTop", ResourcesManager.StageTextureLoader.Load(scene, "SpiritBall"));
        GUI3DLib.addPic(0f, 0f, 1f, 1f, this.spiritBallMat, new Float4(0f, 0f, 1f, 1f));
        JO.tmpT.parent = MyTerrain.myT;
        JO.tmpGO.layer = 10;
        JO.tmpT.localScale = new UnityEngine.Vector3(1.4f, 2f, 1f);
        this.spiritBall = JO.tmpT;
        // The empty parent starts at the ball's local position and is tilted 10° about x. The ball
        // is then reparented under it, so the path moves the parent while the local shake in
        // ArenaEnterBossWave moves only the ball.
        this.spiritBallParent = new UnityEngine.GameObject();
        this.spiritBallParent.transform.SetParent(MyTerrain.myT);
        this.spiritBallParent.transform.localPosition = this.spiritBall.localPosition;
        this.spiritBallParent.transform.localScale = UnityEngine.Vector3.one;
        this.spiritBallParent.transform.localRotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(10f, 0f, 0f));
        this.spiritBall.SetParent(this.spiritBallParent.transform);
        this.spiritBallParent.SetActive(false);
        // Each piece is placed in the local space of masks. For example, the first is at (-20.9,
        // 19.9, 40), scaled (15, 12, 30) and rotated -87.1° about z.
        this.CreateMask(-20.9f, 19.9f, -87.1f, 15f, 12f);
        this.CreateMask(-21f, 15.7f, -45.9f, 15f, 12f);
        this.CreateMask(-11f, 7.3f, -29.3f, 15f, 12f);
        this.CreateMask(3.63f, 7.5f, 26.8f, 15f, 12f);
        this.CreateMask(11.25f, 15.38f, 69.5f, 15f, 12f);
        this.CreateMask(13f, 24.32f, 90.1f, 15f, 12f);
        // Toggling the masks container shows or hides all six pieces at once.
        this.masks.gameObject.SetActive(false);
        this.smoke.SetActive(false);
        this.fog.SetActive(false);
        this.spirit.SetActive(false);
        this.spiritFront.SetActive(false);
        // When the current wave is the last displayed one in scene DARKTOURNAMENT_B, the arena is
        // built directly in the state ArenaEnterBossWave leaves it in: bg2, masks and smoke
        // visible. The early return skips the default bg setup.
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave && Game.runtimeData.currentFloor.stage.scene == Stage.Scene.DARKTOURNAMENT_B) {
            this.bg.SetActive(false);
            this.bg2.SetActive(true);
            this.masks.gameObject.SetActive(true);
            this.smoke.SetActive(true);
            return;
        }
        this.bg.SetActive(true);
        this.bg2.SetActive(false);
    }
    public override void MoveToNextPoint() {
        // This uses the same last-wave test as Create but without the scene check, so both arena
        // scenes go through ArenaEnterBossWave.
        if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] == Labyrinth.instance.displayTotalWave) {
            Labyrinth.instance.warningEffect.SetActive(false);
            base.StartCoroutine(this.ArenaEnterBossWave());
            return;
        }
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.cheer), true, false);
        base.StartCoroutine(this.ArenaChange());
    }
    protected override void _UpdateMove() {
        // The override only accumulates elapsed time and moves nothing, so this terrain stays
        // still between waves.
        this._movedTime += UnityEngine.Time.deltaTime;
    }
    private System.Collections.IEnumerator ArenaChange() {
        // Deactivating and then reactivating the fog makes its components run OnDisable and
        // OnEnable again, even if it was already active.
        this.fog.gameObject.SetActive(false);
        this.fog.gameObject.SetActive(true);
        for (int i = 0; i < this.effect_Mat.Length; i++) {
            this.effect_Obj[i].GetComponent<UnityEngine.MeshRenderer>().material.color = new UnityEngine.Color(1f, 1f, 1f, 0f);
            this.effect_Obj[i].SetActive(true);
        }
        // Each overlay ping-pongs its alpha between 0 and 1 every 0.5 s. Delays of 0, 0.2 and 0.4
        // s stagger the three so they flash in sequence.
        iTween.ColorTo(this.effect_Obj[0], iTween.Hash(new object[]
        {
            "a",
            1f,
            "time",
            0.5f,
            "delay",
            0f,
            "easetype",
            iTween.EaseType.linear,
            "looptype",
            iTween.LoopType.pingPong
        }));
        iTween.ColorTo(this.effect_Obj[1], iTween.Hash(new object[]
        {
            "a",
            1f,
            "time",
            0.5f,
            "delay",
            0.2f,
            "easetype",
            iTween.EaseType.linear,
            "looptype",
            iTween.LoopType.pingPong
        }));
        iTween.ColorTo(this.effect_Obj[2], iTween.Hash(new object[]
        {
            "a",
            1f,
            "time",
            0.5f,
            "delay",
            0.4f,
            "easetype",
            iTween.EaseType.linear,
            "looptype",
            iTween.LoopType.pingPong
        }));
        // The shake is set to last 5 s, but it is cut off by iTween.Stop after the 3 s wait.
        iTween.ShakePosition(this.bg, iTween.Hash(new object[]
        {
            "amount",
            UnityEngine.Vector3.one,
            "time",
            5f,
            "easetype",
            iTween.EaseType.linear
        }));
        yield return new UnityEngine.WaitForSeconds(3f);
        // Stopping the looping tweens and resetting alpha to 0 means the next ArenaChange starts
        // from the same hidden state that Create set.
        iTween.Stop(this.bg);
        for (int j = 0; j < this.effect_Obj.Length; j++) {
            iTween.Stop(this.effect_Obj[j]);
        }
        for (int k = 0; k < this.effect_Mat.Length; k++) {
            this.effect_Obj[k].GetComponent<UnityEngine.MeshRenderer>().material.color = new UnityEngine.Color(1f, 1f, 1f, 0f);
            this.effect_Obj[k].SetActive(false);
        }
        // _UpdateMove is unsubscribed before control passes to the battle zone.
        UpdateControl.myEvent -= new VoidDelegate(this._UpdateMove);
        Labyrinth.instance.EnterBattleZone(true);
        yield break;
    }
    private System.Collections.IEnumerator ArenaEnterBossWave() {
        YuYuVS.PlayAnimation(Labyrinth.LevelPlayerMonster[0].mData.mData, Game.runtimeData.currentWave.enemies[0]);
        // Scene A only waits 2.5 s. Every other scene plays the full spirit-ball sequence before
        // the backdrop swap.
        if (Game.runtimeData.currentFloor.stage.scene == Stage.Scene.DARKTOURNAMENT_A) {
            yield return new UnityEngine.WaitForSeconds(2.5f);
        }
        else {
            this.spirit.SetActive(true);
            this.spiritFront.SetActive(true);
            // The spirit effects are activated far off-screen, and the path update places them
            // beside the ball once it starts moving.
            this.spirit.transform.position = new UnityEngine.Vector3(5000f, 5000f, 5000f);
            this.spiritFront.transform.position = new UnityEngine.Vector3(5000f, 5000f, 5000f);
            this.godLight.SetActive(true);
            this.spiritBallParent.gameObject.SetActive(true);
            this.spiritBallParent.transform.localPosition = new UnityEngine.Vector3(this.spiritBallParent.transform.localPosition.x, 4.5f, -5f);
            yield return new UnityEngine.WaitForSeconds(2.5f);
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.woosh_ball), true, false);
            // All four path points share ballX, which is 10 units right of the parent's current
            // local x. The ball therefore travels only in y and z: (4.5, -5) to (5.5, 20) to (8.5,
            // 35) to (25, 40).
            float ballX = this.spiritBallParent.transform.localPosition.x + 10f;
            UnityEngine.Vector3[] path = new UnityEngine.Vector3[]
            {
                new UnityEngine.Vector3(ballX, 4.5f, -5f),
                new UnityEngine.Vector3(ballX, 5.5f, 20f),
                new UnityEngine.Vector3(ballX, 8.5f, 35f),
                new UnityEngine.Vector3(ballX, 25f, 40f)
            };
            iTween.ShakePosition(this.spiritBall.gameObject, iTween.Hash(new object[]
            {
                "amount",
                new UnityEngine.Vector3(0.5f, 0.5f, 0.5f),
                "time",
                1.2f,
                "easetype",
                iTween.EaseType.linear,
                "islocal",
                true
            }));
            // The value runs from 0 to 1 over 1.2 s, matching the shake's duration. On each
            // update, PutOnPath positions the parent at that fraction of the path, its local
            // position is then offset by its own parent's world position, and the two spirit
            // objects are kept (0, 2, 2) on either side of the ball.
            iTween.ValueTo(this.spiritBallParent, iTween.Hash(new object[]
            {
                "to",
                1f,
                "from",
                0f,
                "time",
                1.2f,
                "onupdate",
                new System.Action<object>(delegate(object newVal) {
                    iTween.PutOnPath(this.spiritBallParent, path, (float)newVal);
                    this.spiritBallParent.transform.localPosition = this.spiritBallParent.transform.localPosition + this.spiritBallParent.transform.parent.position;
                    this.spirit.transform.position = this.spiritBall.position + new UnityEngine.Vector3(0f, 2f, 2f);
                    this.spiritFront.transform.position = this.spiritBall.position - new UnityEngine.Vector3(0f, 2f, 2f);
                })
            }));
            // The light starts fading in 0.7 s into the flight and lasts 0.5 s, so it reaches full
            // alpha at 1.2 s, just as the ball's path ends.
            yield return new UnityEngine.WaitForSeconds(0.7f);
            this.godLight.SetActive(true);
            iTween.ColorTo(this.godLight, iTween.Hash(new object[]
            {
                "a",
                1f,
                "time",
                0.5f,
                "easeType",
                iTween.EaseType.easeInExpo
            }));
            yield return new UnityEngine.WaitForSeconds(0.5f);
            // This produces the same end state that Create sets directly for scene B: bg2, masks
            // and smoke shown, with the ball and spirits hidden.
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.collapse), true, false);
            this.bg.SetActive(false);
            this.bg2.SetActive(true);
            this.spiritBallParent.gameObject.SetActive(false);
            this.spirit.SetActive(false);
            this.spiritFront.SetActive(false);
            this.masks.gameObject.SetActive(true);
            this.smoke.SetActive(true);
            // The light fades out over 1 s while bg2 shakes for 3 s. After the 2 s wait, the light
            // is deactivated.
            iTween.ColorTo(this.godLight, iTween.Hash(new object[]
            {
                "a",
                0f,
                "time",
                1f,
                "easeType",
                iTween.EaseType.easeInQuad
            }));
            iTween.ShakePosition(this.bg2, iTween.Hash(new object[]
            {
                "amount",
                UnityEngine.Vector3.one,
                "time",
                3f,
                "easetype",
                iTween.EaseType.linear
            }));
            yield return new UnityEngine.WaitForSeconds(2f);
            this.godLight.SetActive(false);
        }
        // Both scene branches reach this point, so the battle zone is entered only after the full
        // sequence has finished.
        UpdateControl.myEvent -= new VoidDelegate(this._UpdateMove);
        Labyrinth.instance.EnterBattleZone(true);
        yield break;
    }
    /// <summary>
    /// Each mask is a clone of the mask prefab parented under masks, with a fixed local z of 40 and
    /// a z scale of 30. Rotate turns it about its own z axis, and its local position is set last.
    /// </summary>
    private void CreateMask(float positionX, float positionY, float rotationZ, float scaleX, float scaleY) {
        UnityEngine.Transform transform = GUI3DLib.addGO(0f, 0f, 1f, 1f, UnityEngine.Object.Instantiate(this.mask));
        transform.parent = this.masks;
        transform.gameObject.layer = 10;
        transform.localScale = new UnityEngine.Vector3(scaleX, scaleY, 30f);
        transform.Rotate(new UnityEngine.Vector3(0f, 0f, rotationZ));
        transform.localPosition = new UnityEngine.Vector3(positionX, positionY, 40f);
    }
}
