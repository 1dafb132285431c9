/*
 * Plays a staged cut-in sequence for several monster IDs that end in one new monster, or, when
 * skipping, spawns only the final energy effect. Init records which level monsters belong to the
 * matched teams. Unless skipping, it creates one CutInGroup per source monster and starts them
 * across frames. Update fades in a scrolling line and dark background, and once its timer passes
 * 2.1 it spawns the light beams. From then on, coroutines and handlers added to
 * UpdateControl.myEvent chain into each other: the light widens, the magic circle flashes, a laser
 * fires, the new monster appears, and then everything fades and the object destroys itself. Each
 * handler removes itself when its phase ends, and both the skipping and the full path restore
 * FloorAttribute_TimedFloor.GameplayPassedTime and clear
 * RestoreGameplay.isIntegratingOrMergingMonster.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MixMonstersAnimation : MonoBehaviour
{
    /// <summary>
    /// Kept in parallel with the CutInGroup list, so index i in both lists refers to the same
    /// group.
    /// </summary>
    List<Transform> CutInGroup_T;
    List<CutInGroup> CutInGroup;

    /// <summary>
    /// Holds two angles per group: entries 2i and 2i+1 are passed to group i.
    /// </summary>
    List<float> angles;

    public GameObject line_GO;
    public GameObject background_GO;

    public GameObject light_GO;
    public Renderer light_Renderer;
    public GameObject light_GO2;
    public Renderer light_Renderer2;

    public GameObject finishedEffect;
    public GameObject magicCycle;
    public Transform finalMonster_t;
    public Transform shadow_T;
    public Transform laserEffect_T;

    public tk2dSprite [] magicPart_tk2ds;

    public Material line_Mat;
    public Material bg_Mat;

    static public MixMonstersAnimation instance;

    public GameObject background2;
    public Renderer background2_Renderer;
    public ParticleSystem fireBack;
    public ParticleSystem fireFront;
    public ParticleSystem frame;

    /// <summary>
    /// A new list holding the same monsters as LevelPlayerMonster at Init time, so later changes to
    /// that list do not change it.
    /// </summary>
    public List<PlayerMonsterInstance> oldIcons;
    /// <summary>
    /// Index into LevelPlayerMonster of the first monster whose team is the first matched team.
    /// </summary>
    public int finalMonsterIndex;    
    public int monsterCount;
    int _newMonsterID;
    public int [] integrationIDs;

    /// <summary>
    /// Update's timer. It rises at 2 per second in step 1 and falls at 3 per second afterwards.
    /// </summary>
    float time = 0;
    /// <summary>
    /// UpdateLastEffect uses this as the width of the light beam. StopParticle then resets it to 0,
    /// and DestroyStep reuses it as fade progress.
    /// </summary>
    float timeOfLastStep = 0;

    float lightSize = 0;
    /// <summary>
    /// Starts at 1 and becomes 2 once Update has created background2 and the light beam.
    /// </summary>
    int step = 1;

    public ActiveSkill activeSkill;

    /// <summary>
    /// Horizontal local offsets for the new monster, keyed by its ID. IDs not listed here are
    /// placed at x 0.
    /// </summary>
    public Dictionary<int, float> monsterCutIn_PositionX = new Dictionary<int, float>() {
             {620, 0f},
             {656, -1.2f},
             {657, 0.8f},
             {658, 0f},
             {659, -0.5f},
             {660, 0.8f},
             {666, 0.5f},
             {667, 0f},
             {668, -0.6f},
             {669, 0.2f},
             {670, 0.5f},
             {722, -0.4f},
             {725, -0.85f},
       };



    /// <summary>
    /// One flag per level monster, indexed like Labyrinth.LevelPlayerMonster.
    /// </summary>
    public bool[] matchArray;

    /// <summary>
    /// The matchArray parameter is indexed by team and hides the field of the same name, so the
    /// unqualified loops below read the parameter.
    /// </summary>
    public void Init(int newMonsterID, int[] monsterIDs, bool[] matchArray, bool skipAnimation, ActiveSkill _activeSkill)
    {
        this.matchArray = new bool[Labyrinth.LevelPlayerMonster.Count];


        activeSkill = _activeSkill;

		// Marks every level monster whose team is flagged. Example: parameter {false, true} with
		// monster teams [1, 0, 1] gives the field {true, false, true}.
		for(int i = 0; i < matchArray.Length; i++)
		{
			if(matchArray[i])
            {
                for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
                {
                    if (Labyrinth.LevelPlayerMonster[j]._team == i)
                        this.matchArray[j] = true;
                }
            }
		}

		// The inner break keeps the first monster of that team, and the outer break stops at the
		// first flagged team, so the example above gives 0. If no team is flagged,
		// finalMonsterIndex keeps its previous value.
		for (int i = 0; i < matchArray.Length; i++)
		{
			if (matchArray[i])
			{
				for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++)
				{
                    if (Labyrinth.LevelPlayerMonster[j]._team == i)
                    {
                        finalMonsterIndex = j;
                        break;
                    }
                        
				}
				break;
            }
		}
		this._newMonsterID = newMonsterID;
        this.monsterCount = monsterIDs.Length;
        instance = this;
        this.integrationIDs = monsterIDs;
        oldIcons = new List<PlayerMonsterInstance>();
        for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            oldIcons.Add(Labyrinth.LevelPlayerMonster[i]);
        }

        // Update does nothing while line_Mat is null, so on this path only the energy effect and
        // the gameplay restore happen.
        if (skipAnimation)
        {
            Instantiate(Resources.Load("CutIn/MonsterEnergy"), new Vector3(2, -3, -14), Quaternion.identity);
            FloorAttribute_TimedFloor.GameplayPassedTime = RestoreGameplay.integrateOrMergeMonsterStartTime;
            RestoreGameplay.isIntegratingOrMergingMonster = false;
        }
        else
        {
            line_GO = Resources.Load("CutIn/EleLine") as GameObject;
            background_GO = Resources.Load("CutIn/Background") as GameObject;

            // Copies of the shared materials, so the alpha changes below do not alter the prefab
            // assets.
            line_Mat = new Material(line_GO.GetComponent<Renderer>().sharedMaterial);
            bg_Mat = new Material(background_GO.GetComponent<Renderer>().sharedMaterial);

            Material mat = bg_Mat;
            Color color = new Color(1f, 1f, 1f, 0f);
            line_Mat.color = color;
            mat.color = color;
            // Centres the effect on the GUI camera, at the z of GUI layer 10.
            transform.position = new Vector3(GUILibObject.guiCamera.transform.position.x, GUILibObject.guiCamera.transform.position.y, GUILib.getLayerZPos(10));

            CutInGroup_T = new List<Transform>();
            CutInGroup = new List<CutInGroup>();
            angles = new List<float>();

            // Example for three monsters: 0, 175, 355, 185, 5, 180, giving pairs (0,175),
            // (355,185) and (5,180). The last entry is always 180.
            for (int i = 0; i < monsterCount * 2; i++)
            {
                if (i == 0)
                    angles.Add(0);
                else if (i == monsterCount * 2 - 1)
                    angles.Add(180);
                else if (i == 8 || i == 4 )
                    angles.Add(5);
                else if (i == 7 || i == 3 )
                    angles.Add(185);
                else if (i == 6 || i == 2 )
                    angles.Add(355);
                else if (i == 5 || i == 1 )
                    angles.Add(175);
            }

            for (int i = 0; i < monsterCount; i++)
            {
                CutInGroup_T.Add(new GameObject().transform);
                CutInGroup_T[i].gameObject.AddComponent<CutInGroup>();
                CutInGroup.Add(CutInGroup_T[i].GetComponent<CutInGroup>());
                CutInGroup[i].transform.parent = transform;

                // Even-indexed groups start on the right and odd-indexed ones on the left. With
                // more than two monsters, y starts at 0.6*(n-1) and drops by height/5 per group. z
                // of -2i puts each later group in front. With two monsters, group 0 sits at x -1
                // and group 1 at x 1.
                int x = 1;
                if (i % 2 != 0)
                    x = -1;
                if (monsterCount > 2)
                    CutInGroup[i].transform.localPosition = new Vector3(GUILibObject.width * x, 
                                                                        0.6f * (monsterCount - 1) + (-GUILibObject.height / 5 * i) , 
                                                                        -2 * i);

                else
                    CutInGroup[i].transform.localPosition = new Vector3(-x, 0, -2 * i);

            }

            // Keeps Update off until EnabledUpdate turns it back on.
            enabled = false;
            StartCoroutine(InitCutInGroup(monsterIDs));
        }
    }

    /// <summary>
    /// Initialises one group per frame. With two or fewer monsters it calls Init2 with both angles
    /// turned by 90.
    /// </summary>
    IEnumerator InitCutInGroup(int[] monsterIDs)
    {
        for (int i = 0; i < CutInGroup.Count; i++)
        {
            yield return CoroutineControl.wait0;

            if (monsterCount > 2)
                CutInGroup[i].Init(monsterIDs[i], i, angles[2 * i], angles[2 * i + 1], i);
            else
                CutInGroup[i].Init2(monsterIDs[i], i, angles[2 * i] + 90, angles[2 * i + 1] + 90, i);
        }

        yield return CoroutineControl.wait0;

        // EnabledUpdate waits 0.05 s too, so the integration sound starts at about the same time
        // as Update and the groups' DelayToStart.
        StartCoroutine(EnabledUpdate(true));

        yield return new WaitForSeconds(0.05f);

		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Integration), true, false);
    }

    /// <summary>
    /// Started once Update reaches step 2. It shows every group's left and right border 0.05 s
    /// later.
    /// </summary>
    IEnumerator EnabledBoarder()
    {
        yield return new WaitForSeconds(0.05f);

        for (int i = 0; i < CutInGroup.Count; i++)
         {
             CutInGroup[i].RenderLeftRightBoarder_T();
         }
    }

    IEnumerator EnabledUpdate(bool isTrue)
    {
        yield return new WaitForSeconds(0.05f);
        enabled = isTrue;

        for (int i = 0; i < CutInGroup.Count; i++)
        {
            StartCoroutine(CutInGroup[i].DelayToStart());
        }
    }

    /// <summary>
    /// Spawns seven wave billboards about 0.1 s apart, after a 0.75 s delay. Each has a random
    /// integer x offset from -2 to 1 and is destroyed after 0.5 s.
    /// </summary>
    IEnumerator CreateElectricity()
    {
        yield return new WaitForSeconds(0.75f);
        Destroy(Instantiate(Resources.Load("CutIn/wave billboard 11"), transform.position + new Vector3(Random.Range(-2, 2), 1, -16), Quaternion.identity) as GameObject, 0.5f);

        for (int i = 0; i < 6; i++)
        {
            yield return new WaitForSeconds(0.1f);
            Destroy(Instantiate(Resources.Load("CutIn/wave billboard 11"), transform.position + new Vector3(Random.Range(-2, 2), 1, -16), Quaternion.identity) as GameObject, 0.5f);
        }
    }

    void Update()
    {
        if (line_Mat != null)
        {
            // In step 1, time reaches 1 after 0.5 s (fully visible) and 2.1 after 1.05 s, which
            // starts step 2.
            if (step == 1)
                time += Time.deltaTime * 2f;
            else
                time -= Time.deltaTime * 3f;

            // A step value of 3 leaves all colours untouched.
            if (step == 3)
            {
            }

            else
                if (time < 1.2f)
            {
                if (time > 1f)
                {
                    line_Mat.color = new Color(1f, 1f, 1f, 1f);
                    bg_Mat.color = new Color(0f, 0f, 0f, 0.7f);
                }
                else
                {

                    line_Mat.color = new Color(1f, 1f, 1f, time);
                    bg_Mat.color = new Color(0f, 0f, 0f, 0.7f * time);

                    // As time falls from 1 toward 0 in step 2, background2 darkens while the line
                    // and background fade. For example, at 0.5 the line alpha is 0.5, bg 0.35 and
                    // background2 0.35. Below 0 it is pinned at 0.7.
                    if (background2 != null)
                    {
                        background2_Renderer.material.color = new Color(0f, 0f, 0f, 0.7f * (1 - time));
                        if (time < 0)
                        {
                            background2_Renderer.material.color = new Color(0f, 0f, 0f, 0.7f);
                        }
                    }
                }
            }

            // Runs once, because step becomes 2 and time then only falls.
            if (time > 2.1f && step != 2)
            {
                // Falling at 3 per second from 2.2, time drops below 1.2 after about 0.33 s, and
                // the colour fade above resumes.
                time = 2.2f;

                background2 = Instantiate(background_GO, transform.position + new Vector3(0f, 0, 2f), Quaternion.identity);
                background2_Renderer = background2.GetComponent<Renderer>();
                background2.transform.localScale = new Vector3(5, 6, 1);
                background2_Renderer.material.color = new Color(0f, 0f, 0f, 0f);
                background2.transform.parent = transform;


                // The light beam starts with zero width and a height of 80. UpdateLastEffect then
                // widens it.
                light_GO = Instantiate(background_GO, transform.position, Quaternion.identity);
                light_Renderer = light_GO.GetComponent<Renderer>();
                light_GO.transform.localScale = new Vector3(0, 80, 1);
                light_GO.transform.transform.parent = transform;
                light_GO.transform.localPosition += new Vector3(0, 0, -13);

                light_Renderer.material = new Material(Resources.Load("CutIn/BallLight1") as Material);

                UpdateControl.myEvent += UpdateLastEffect;

                StartCoroutine(EnabledBoarder());

                step = 2;
            }

            // Scrolls the line texture by half the timer, so the scroll reverses once time starts
            // falling.
            line_Mat.SetTextureOffset("_MainTex", new Vector2(time / 2f, 0));
        }
    }

    /// <summary>
    /// At 160 per second the width passes 40 after about 0.25 s. At that point this handler creates
    /// the second beam, closes the cut-ins and unsubscribes itself, so the last width set is just
    /// over 40.
    /// </summary>
    void UpdateLastEffect()
    {
        if (timeOfLastStep < 80)
            timeOfLastStep += Time.deltaTime * 160;
        else
            timeOfLastStep += Time.deltaTime * 80;

        if (timeOfLastStep < 80)
        {
            light_GO.transform.localScale = new Vector3(timeOfLastStep, 80, 1);


            if (timeOfLastStep > 40)
                if(light_GO2 == null)
                {
                    light_GO2 = Instantiate(background_GO, transform.position, Quaternion.identity);
                    light_Renderer2 = light_GO2.GetComponent<Renderer>();
                    light_GO2.transform.localScale = new Vector3(0, 80, 1);
                    light_GO2.transform.transform.parent = transform;
                    light_GO2.transform.localPosition += new Vector3(0, 0, -13);
                    light_Renderer2.material = new Material(Resources.Load("CutIn/BallLight1") as Material);
                    light_Renderer2.material.color = new Color(1f, 1f, 1f, 0);
                    // Fades the second beam from transparent up toward opaque.
                    light_GO2.AddComponent<AnimateOnce_Alpha>().init(1f, 0.9f, AniEndAction.NONE, null);

                    for (int i = 0; i < CutInGroup.Count; i++)
                    {
                        StartCoroutine(CutInGroup[i].CloseCutIn());
                    }

                    UpdateControl.myEvent -= UpdateLastEffect;
                    StartCoroutine(InitLightEffect());
                }

        }
    }


    /// <summary>
    /// MagicCycleOn through MagicCycleOn5 each change the circle's first sprite alpha at 5 per
    /// second, about 0.2 s per phase. Each handler swaps itself for the next, giving three fade-ins
    /// and two fade-outs that end opaque.
    /// </summary>
    void MagicCycleOn()
    {
        tk2dSprite circleSprite = magicPart_tk2ds[0];
        circleSprite.color = circleSprite.color + new Color(0, 0, 0, Time.deltaTime * 5);

        // Clamps alpha to exactly 1 before handing over, so the next phase starts from a known
        // value.
        if (magicPart_tk2ds[0].color.a >= 1.0f)
        {
            magicPart_tk2ds[0].color = new Color(1f, 1f, 1f, 1);
            UpdateControl.myEvent -= MagicCycleOn;
            UpdateControl.myEvent += MagicCycleOn2;
        }
    }

    void MagicCycleOn2()
    {
        tk2dSprite circleSprite = magicPart_tk2ds[0];
        circleSprite.color = circleSprite.color - new Color(0, 0, 0, Time.deltaTime * 5);

        if (magicPart_tk2ds[0].color.a <= 0)
        {
            magicPart_tk2ds[0].color = new Color(1f, 1f, 1f, 0);
            UpdateControl.myEvent -= MagicCycleOn2;
            UpdateControl.myEvent += MagicCycleOn3;
        }
    }

    void MagicCycleOn3()
    {
        tk2dSprite circleSprite = magicPart_tk2ds[0];
        circleSprite.color = circleSprite.color + new Color(0, 0, 0, Time.deltaTime * 5);

        if (magicPart_tk2ds[0].color.a >= 1.0f)
        {
            magicPart_tk2ds[0].color = new Color(1f, 1f, 1f, 1);
            UpdateControl.myEvent -= MagicCycleOn3;
            UpdateControl.myEvent += MagicCycleOn4;
        }
    }

    void MagicCycleOn4()
    {
        tk2dSprite circleSprite = magicPart_tk2ds[0];
        circleSprite.color = circleSprite.color - new Color(0, 0, 0, Time.deltaTime * 5);

        if (magicPart_tk2ds[0].color.a <= 0)
        {
            magicPart_tk2ds[0].color = new Color(1f, 1f, 1f, 0);
            UpdateControl.myEvent -= MagicCycleOn4;
            UpdateControl.myEvent += MagicCycleOn5;
        }
    }

    void MagicCycleOn5()
    {
        tk2dSprite circleSprite = magicPart_tk2ds[0];
        circleSprite.color = circleSprite.color + new Color(0, 0, 0, Time.deltaTime * 5);

        if (magicPart_tk2ds[0].color.a >= 1.0f)
        {
            magicPart_tk2ds[0].color = new Color(1f, 1f, 1f, 1);
            UpdateControl.myEvent -= MagicCycleOn5;
        }
    }

    /// <summary>
    /// Timeline: tint the beam and start the circle flashes, then fade the beam's colour after 0.2
    /// s, spawn the laser 1.1 s later, and start growing it 0.1 s after that.
    /// </summary>
    IEnumerator InitLightEffect()
    {
        light_GO.AddComponent<Animate_Color>().init(new Color[] { new Color(1f, 1f, 1f, 1), new Color(0.9f, 1f, 1f, 1f) }, 0.2f, CurveMode.MONOTONE, 0.2f, AniEndAction.NONE, null, 1);

        // Places the magic circle 1.85 below the beam and 5 further along z.
        magicCycle = Instantiate(Resources.Load("CutIn/Summon"), light_GO.transform.position + new Vector3(0, -1.85f, 5), Quaternion.Euler(0, 0, 0)) as GameObject;

        magicPart_tk2ds = magicCycle.GetComponentsInChildren<tk2dSprite>();
        UpdateControl.myEvent += MagicCycleOn;


        yield return new WaitForSeconds(0.2f);

        light_GO.AddComponent<Animate_Color>().init(new Color[] { new Color(0.9f, 1f, 1f, 1f), new Color(0.9f, 1f, 1f, 0f) }, 0.4f, CurveMode.MONOTONE, 0.4f, AniEndAction.NONE, null, 1);

        yield return new WaitForSeconds(1.1f);

        GameObject laser = Instantiate(Resources.Load("CutIn/LaserEffect"), new Vector3(2, 0, light_GO.transform.position.z - 5), Quaternion.identity) as GameObject;
        laserEffect_T = laser.transform;
        laserEffect_T.parent = transform;

        yield return new WaitForSeconds(0.1f);
        UpdateControl.myEvent += UpdateLaserEffect;
        laserEffect_T.GetComponentsInChildren<ParticleSystem>()[0].Play();
    }

    /// <summary>
    /// Laser width grows at 15 per second, capped at 3. Height grows at 5 per second, and once it
    /// passes 0.5 this block runs once and ends the growth.
    /// </summary>
    void UpdateLaserEffect()
    {
        laserEffect_T.localScale += new Vector3(3 * Time.deltaTime * 5, 0.5f * Time.deltaTime * 10, 0);

        if (laserEffect_T.localScale.x > 3)
        {
            laserEffect_T.localScale = new Vector3(3, laserEffect_T.localScale.y, laserEffect_T.localScale.z);
        }
        if (laserEffect_T.localScale.y > 0.5f)
        {
            // Shifts the beam by -10 along z before its final flash.
            light_GO.transform.Translate(0, 0, -10);
            StartCoroutine(DelayTocallLightFallOut());
            laserEffect_T.localScale = new Vector3(laserEffect_T.localScale.x, 0.5f, laserEffect_T.localScale.z);
            laserEffect_T.GetComponentsInChildren<ParticleSystem>()[0].Stop();
            UpdateControl.myEvent -= UpdateLaserEffect;
        }
    }

    IEnumerator DelayTocallLightFallOut()
    {
        // Removes one Animate_Color from the beam before its colour is set directly.
        Destroy(light_GO.GetComponent<Animate_Color>());

        light_Renderer.material.color = new Color(0.95f, 1f, 1f, 1f);

        yield return new WaitForSeconds(0.1f);

        // Turns on the circle's second and third child renderers, in the order
        // GetComponentsInChildren returns them.
        magicCycle.GetComponentsInChildren<Renderer>()[1].enabled = true;
        magicCycle.GetComponentsInChildren<Renderer>()[2].enabled = true;

        GameObject brust2 = Instantiate(Resources.Load("AuraStream_Loop"), new Vector3(2, -5, -40), Quaternion.identity) as GameObject;
        Destroy(brust2, 4.0f);

        light_GO.AddComponent<Animate_Color>().init(new Color[] { new Color(0.95f, 1f, 1f, 1f), new Color(0.95f, 1f, 1f, 0f) }, 0.2f, CurveMode.MONOTONE, 0.2f, AniEndAction.NONE, null, 1);

        // The new monster is drawn one frame later. The laser starts shrinking after a further
        // frame plus 0.1 s.
        yield return CoroutineControl.wait0;
        CreateMonster(transform);

        yield return CoroutineControl.wait0;


        yield return new WaitForSeconds(0.1f);

        UpdateControl.myEvent += UpdateBrust;
    }

    void UpdateBrust()
    {
        // Shrinks the laser at 15 per second, so a width of 3 takes about 0.2 s. After that its
        // first renderer is hidden.
        laserEffect_T.localScale -= new Vector3(3 * Time.deltaTime * 5, 0, 0);

        if (laserEffect_T.localScale.x <= 0)
        {
            laserEffect_T.GetComponentsInChildren<Renderer>()[0].enabled = false;
            UpdateControl.myEvent -= UpdateBrust;
        }
    }

    void CreateMonster(Transform t)
    {
        // Only the first call draws the monster. Later calls do nothing while finalMonster_t is
        // set.
        if (finalMonster_t == null)
        {
            float x = 0, y = 0;
            finalMonster_t = Labyrinth.DrawGUIEnemy(_newMonsterID, ref x, ref y, 2, 0);
            finalMonster_t.parent = transform;

            // Falls back to x 0 if the offset lookup throws.
            try
            {
                if (monsterCutIn_PositionX.ContainsKey(_newMonsterID))
                {
                    finalMonster_t.localPosition = new Vector3(monsterCutIn_PositionX[_newMonsterID], 0, -14);
                }
                else
                    finalMonster_t.localPosition = new Vector3(0, 0, -14);

            }
            catch
            {
                finalMonster_t.localPosition = new Vector3(0, 0, -14);
            }
            // Stops Update, so the line stops scrolling. The line is then hidden and background2
            // held fully dark.
            enabled = false;

            line_Mat.color = new Color(1f, 1f, 1f, 0f);
            background2_Renderer.material.color = new Color(0f, 0f, 0f, 0.7f);

            // After 0.2 s this reaches GoToDestroyStep, which starts StopParticle.
            StartCoroutine(MonstrColorChangeForActive());

        }
    }

    IEnumerator MonstrColorChangeForActive()
    {
        yield return new WaitForSeconds(0.2f);
        GoToDestroyStep();
    }

    /// <summary>
    /// Timeline: after 1.3 s it spawns the same energy effect as the skip path and resets
    /// timeOfLastStep for DestroyStep. After another 0.2 s it fades the monster out over 0.3 s with
    /// the DESTROY end action.
    /// </summary>
    IEnumerator StopParticle()
    {
        yield return new WaitForSeconds(1.3f);

        Instantiate(Resources.Load("CutIn/MonsterEnergy"), new Vector3(2, -3, -14), Quaternion.identity);
        timeOfLastStep = 0;

        UpdateControl.myEvent += DestroyStep;

        yield return new WaitForSeconds(0.2f);

        finalMonster_t.gameObject.AddComponent<Animate_Color>().init(new Color[] { new Color(1f, 1f, 1f, 1), new Color(1f, 1f, 1f, 0f) }, 0.3f, CurveMode.MONOTONE, 0.3f, AniEndAction.DESTROY, null, 1);

        Destroy(magicCycle.GetComponentsInChildren<Flash>()[0]);

        UpdateControl.myEvent += MagicRemove;


        // The same gameplay restore that Init does when skipping.
        FloorAttribute_TimedFloor.GameplayPassedTime = RestoreGameplay.integrateOrMergeMonsterStartTime;
        RestoreGameplay.isIntegratingOrMergingMonster = false;
    }

    /// <summary>
    /// Fades every circle sprite at 4 per second, about 0.25 s from opaque. The first sprite to
    /// reach zero unsubscribes this handler and destroys the circle.
    /// </summary>
    void MagicRemove()
    {
        foreach (tk2dSprite sprite in magicPart_tk2ds)
        {
            sprite.color -= new Color(0, 0, 0, 4 * Time.deltaTime);

            if (sprite.color.a <= 0)
            {
                UpdateControl.myEvent -= MagicRemove;
                Destroy(magicCycle);
            }
        }
    }

    void GoToDestroyStep()
    {
        StartCoroutine(StopParticle());
    }

    /// <summary>
    /// The timer grows at 1.5 per second, so background2's alpha of 0.7*(1 - t) reaches 0 after
    /// about 0.67 s. Once t passes 1.5, at about 1 s, it clears instance and destroys this object.
    /// </summary>
    void DestroyStep()
    {
        timeOfLastStep += Time.deltaTime * 1.5f;

        if (timeOfLastStep > 0)
        {
            if (timeOfLastStep > 1.5f)
            {
                UpdateControl.myEvent -= DestroyStep;
                instance = null;
                Destroy(gameObject);
            }
            else
                background2_Renderer.material.color = new Color(0f, 0f, 0f, 0.7f * (1 - timeOfLastStep));
        }
    }
}
