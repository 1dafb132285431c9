/*
 * Runs a stage where the player rides a chain of three floating rocks toward a castle backdrop
 * that moves as waves advance. Create builds the chain by parenting each rock to the one before it
 * at the padding offset, loads the stage textures and places the castle from the displayed wave
 * index. Each MoveToNextPoint call advances a small state machine: it tweens the front rock
 * through one or two intermediate poses, then plays the landing, after which SwapGround moves the
 * front rock to the back of the chain. Every call also tweens the castle and schedules
 * EnterNextWave two seconds later.
 */
using System.Collections.Generic;

using UnityEngine;

public class OlymposTerrain : RepeatTerrain
{
	public Material bg1_Mat;
	public Material bg3_Mat;
	public Material[] modelMats;
	public GameObject dustPS;

	public Transform castlePt;
	GameObject castle;
	public Vector3 startPt;
	public Vector3 padding;
	public float paddingRotation;

	/// <summary>
	/// Poses of the front rock during one hop. Start and OneThird also index modelMats in Create.
	/// </summary>
	public enum StageOfRock { Start, OneThird, Middle, TwoThird, End };
	StageOfRock stageOfRock;
	/// <summary>
	/// These are the castle's local position at displayed wave 0 (Low) and at the final wave
	/// (High). Waves in between are placed linearly between them.
	/// </summary>
	public float bgLowY, bgHighY, bgLowX, bgHighX;
	/// <summary>
	/// Per-wave step. For example, bgLowY 0, bgHighY 10 and displayTotalWave 5 give -2, so
	/// displayed wave 2 puts the castle at y = 0 - 2 * (-2) = 4.
	/// </summary>
	float bgYPadding, bgXPadding;
	bool isStartOfRock = true;
	/// <summary>
	/// Rocks in chain order: [0] is the rock being tweened, and [1] and [2] hang off it. SwapGround
	/// rotates this list, but floor_T keeps creation order.
	/// </summary>
	public List<Animation> floorAnim = new List<Animation>();

	public override void Create()
	{
		MyTerrain.myT = transform;
		MyTerrain.moveSpeed = 10f;
		MyTerrain.oMoveSpeed = MyTerrain.moveSpeed;

		LabyrinthCamera.thisCamera.farClipPlane = 500f;

        floor_T = new Transform[3];

		int stageId = (int)Game.runtimeData.currentFloor.stage.scene;
		for (int i = 0; i < 3; i++)
        {
			floor_T[i] = Instantiate(roadPrefab, startPt, Quaternion.Euler(0, 180, 0));
			floor_T[i].localScale = new Vector3(70, 70, 70);
            floor_T[i].name = "floor";
            floor_T[i].parent = MyTerrain.myT;
			floorAnim.Add(floor_T[i].gameObject.GetComponent<Animation>());
		}

		floor_T[0].localPosition = startPt;

		// Because of this chaining, moving floor_T[0] carries the two rocks behind it.
		floor_T[1].parent = floor_T[0];
		floor_T[1].localPosition = padding;
		floor_T[1].localRotation = Quaternion.Euler(new Vector3(0, paddingRotation, 0));

		floor_T[2].parent = floor_T[1];
		floor_T[2].localPosition = padding;
		floor_T[2].localRotation = Quaternion.Euler(new Vector3(0, paddingRotation, 0));

		stageOfRock = StageOfRock.Start;

		// Hides the third rock when the displayed wave is one of the last three (displayTotalWave
		// - 2 up to displayTotalWave). With 10 waves, that is displayed waves 8, 9 and 10.
		if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] <= Labyrinth.instance.displayTotalWave &&
		    Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] >= Labyrinth.instance.displayTotalWave - 2)
		{
			floorAnim[2].gameObject.SetActive(false);
        }

		modelMats[(int)StageOfRock.Start].SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageId, "OlymposModel1"));
		modelMats[(int)StageOfRock.OneThird].SetTexture("_MainTex", ResourcesManager.StageTextureLoader.Load(stageId, "OlymposModel2_RGB4"));
		modelMats[(int)StageOfRock.OneThird].SetTexture("_AlphaTex", ResourcesManager.StageTextureLoader.Load(stageId, "OlymposModel2_ALPHA8"));

		// The castle hangs under castlePt, so the 0.9 scale set on castlePt below applies to it
		// too.
		castle = SetBG(190, false, ResourcesManager.StageTextureLoader.Load(stageId,  "OlymposMain_RGB4"), bg1_Mat, ResourcesManager.StageTextureLoader.Load(stageId,  "OlymposMain_ALPHA8"));
		castle.transform.parent = castlePt;

		castle.transform.localScale = new Vector3(1, 1.65f, 1);

		GameObject temp;
		temp = SetBG(220, false, ResourcesManager.StageTextureLoader.Load(stageId,  "OlymposSky"), bg3_Mat);
		temp.transform.localScale = new Vector3(1, 0.7f, 1);
		temp.transform.localPosition += new Vector3(0, 36.5f, 0);

		// Both steps divide by displayTotalWave, so that value must be non-zero.
		bgYPadding = (bgLowY - bgHighY) / Labyrinth.instance.displayTotalWave;
		bgXPadding = (bgLowX - bgHighX) / Labyrinth.instance.displayTotalWave;
		castlePt.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		// At displayed index 0 the castle sits at (bgLowX, bgLowY); at index displayTotalWave it
		// reaches (bgHighX, bgHighY). Its z is kept.
		castle.transform.localPosition = new Vector3(bgLowX - (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] * (bgXPadding)),
													 bgLowY - (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] * (bgYPadding)), castle.transform.localPosition.z);
	}

	/// <summary>
	/// Adds a full-screen picture at the given GUI3DLib depth using a copy of mat, so the textures
	/// set on the copy leave the shared material unchanged. Without alphaTex, the main texture also
	/// serves as alpha. With needTransparent, tex goes into both Top slots of the source material
	/// itself, and the copy gets the given alpha. The result is parented under the terrain root on
	/// layer 10 and returned.
	/// </summary>
	GameObject SetBG(float depth, bool needTransparent, Texture2D tex, Material mat, Texture2D alphaTex = null, float alpha = 0)
	{
		GUI3DLib.changeDepth(depth);

		Material tMat = new Material(mat);
		tMat.SetTexture("_MainTex", tex);
		tMat.SetTexture("_AlphaTex", (alphaTex != null) ? alphaTex : tex);
		if (needTransparent)
		{
			mat.SetTexture("_MainTexTop", tex); 
			mat.SetTexture("_AlphaTexTop", tex); 
			tMat.color = new Color(1, 1, 1, alpha);
		}
		GUI3DLib.addPic(0, 0, 1, 1, tMat, new Float4(0, 0, 1, 1));
		JO.tmpT.parent = MyTerrain.myT;
		JO.tmpGO.layer = 10;

		return JO.tmpGO;
	}

	/// <summary>
	/// Moves the rock one step per call. Start goes at random to OneThird or Middle, OneThird goes
	/// to TwoThird, Middle and TwoThird go to End, and End returns to Start. A hop therefore takes
	/// three or two tweened moves before the landing.
	/// </summary>
	public override void MoveToNextPoint()
	{
		switch (stageOfRock)
		{
			case StageOfRock.Start:
				AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.footStep));
                // Random.Range(0f, 2f) > 1f splits roughly evenly between the two-move and
                // three-move routes.
                stageOfRock = Random.Range(0f, 2f) > 1f ? StageOfRock.Middle : StageOfRock.OneThird;
				if (stageOfRock == StageOfRock.Middle)
				{
					MoveRock(new Vector3(-3f, -9.07f, 10.87f), 175);
				}
				else
				{
					MoveRock(new Vector3(-3.05f, -9.07f, 13.31f), 178.5f);
				}
				break;
			case StageOfRock.OneThird:
				AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.footStep));
				stageOfRock = StageOfRock.TwoThird;
				MoveRock(new Vector3(-2.96f,-9.14f, 7.65f), 170f);
				break;
			case StageOfRock.Middle:
			case StageOfRock.TwoThird:
				AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.footStep));
				stageOfRock = StageOfRock.End;
				MoveRock(new Vector3(-2.65f, -9.22f, 3.54f), 166f);
				break;
			// The landing step tweens no rock. The floor animation plays, and Invoke runs the
			// landing sound at 1.17 s, the dust at 1.67 s and the swap at 2.20 s. EnterNextWave
			// fires at 2 s, so it runs before the swap.
			case StageOfRock.End:
				AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.ENEMY_ESCAPE));
                stageOfRock = StageOfRock.Start;
				floorAnim[0].Play();
                Invoke("LandingSound", 1.17f);
                Invoke("DustPS", 1.67f);
                Invoke("SwapGround", 2.20f);
				// Applies the same last-three-waves rule as Create to the current third rock.
				if (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] <= Labyrinth.instance.displayTotalWave &&
			    Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] >= Labyrinth.instance.displayTotalWave - 2)
				{
					floorAnim[2].gameObject.SetActive(false);
				}
				break;
		}

		// The castle target uses the same formula as Create and the same 2 s ease as the rock
		// tweens.
		iTween.MoveTo(castle, iTween.Hash("x", bgLowX - (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] * (bgXPadding)),
		              "y", bgLowY - (Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex] * (bgYPadding)),
		              "time", 2f, "easetype", iTween.EaseType.easeInOutQuad, "islocal", true));

		Invoke("EnterNextWave", 2f);
	}

    /// <summary>
    /// Switching floorAnim[1]'s Smoke child off and on restarts whatever plays when it is enabled.
    /// This runs before SwapGround, while [1] is still the rock behind the front one.
    /// </summary>
    private void DustPS()
    {
		GameObject dustEffectGO = floorAnim[1].transform.Find("Smoke").gameObject;

		dustEffectGO.SetActive(false);
        dustEffectGO.SetActive(true);
    }

	void LandingSound()
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.Libra_Landing));
	}

    /// <summary>
    /// Moves the front rock to the back of the chain. [1] takes [0]'s parent, and assigning
    /// Transform.parent keeps its world pose. [0] then hangs off [2] at the padding offset, and the
    /// list rotates so [a, b, c] becomes [b, c, a].
    /// </summary>
    void SwapGround()
    {
		floorAnim[1].transform.parent = floorAnim[0].transform.parent;

		floorAnim[0].transform.parent = floorAnim[2].transform;
		floorAnim[0].transform.localPosition = padding;
		floorAnim[0].transform.localRotation = Quaternion.Euler(new Vector3(0, paddingRotation, 0));

		Animation tempAnim = floorAnim[0];
		floorAnim.Add(tempAnim);
		floorAnim.RemoveAt(0);

    }

	/// <summary>
	/// Tweens only floorAnim[0] in local space; the rocks parented to it follow.
	/// </summary>
	void MoveRock(Vector3 frontPos, float frontRotateY)
	{
		iTween.MoveTo(floorAnim[0].gameObject, iTween.Hash("position", frontPos,
		"time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));

        iTween.RotateTo(floorAnim[0].gameObject, iTween.Hash("y", frontRotateY, 
        "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
	}

	/// <summary>
	/// Invoked two seconds after each MoveToNextPoint, matching the tween time.
	/// </summary>
	void EnterNextWave()
    {
		Labyrinth.instance.EnterBattleZone();
    }

	/// <summary>
	/// Restarts dustPS by toggling it off and on.
	/// </summary>
	public void LandingPS()
	{
        dustPS.SetActive(false);
		dustPS.SetActive(true);
	}

}
