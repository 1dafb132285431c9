/*
 * Freezes a gem in two stages. In stage one it shows a frost icon. At the first qualifying end of
 * a whole round after a player round has started, it moves to stage two: the gem can no longer be
 * erased or changed by skills, and a lock icon counts down the remaining rounds until a deactivate
 * condition ends the status. The lock materials are static and shared by every instance; they are
 * built on first use and released when gameplay exits. Saves write three ints in the order
 * currentState, _roundLeft, _round, and loading reads them back in that order.
 */
using UnityEngine;

public class FreezeGemStatus : GemStatus {

	int _round;
	/// <summary>
	/// Counts player rounds that have started while in stage one; stage two is entered only once
	/// this is at least 1.
	/// </summary>
	bool _addedThisRound = true;
	int stateOneRoundPassed, currentState;
	int _roundLeft;
	int _refNum = 0;
	bool _deActivate;
	static Material[] _material;

	public FreezeGemStatus(int round = 0, int defaultState = 1) {
		_round = round;
		currentState = defaultState;
	}

	protected override void _Activate() {
		base._Activate();
		// Activating straight into stage two restarts the countdown from the full round count.
		if (currentState == 2) _roundLeft = _round;
		_addedThisRound = true;
		ActualActivate();
	}

	protected override void _Load(int[] saveArray, ref int saveArrayCounter) {
		base._Load(saveArray, ref saveArrayCounter);
		currentState = saveArray[saveArrayCounter++];
		_roundLeft = saveArray[saveArrayCounter++];
		_round = saveArray[saveArrayCounter++];
		// Counts the load as a passed round, so a restored stage-one gem can move to stage two at
		// the next qualifying round end.
		stateOneRoundPassed++;
		ActualActivate();
	}

	void ActualActivate() {
		// Material 0 is the frost icon. Materials 1 to 3 copy its shader settings and swap in the
		// lock textures used by StartUpdateFlash.
		if (_material == null) {
			_material = new Material[4];
			_material [0] = new Material ((Material)Resources.Load ("BossResources/FreezebombGemMat"));
			_material [0].mainTexture = ResourcesManager.TextureLoader.LoadMiscTexture ("stone_freeze_ver4_T128_RGBA16");

			_material [1] = new Material (_material [0]);
			_material [1].mainTexture = ResourcesManager.TextureLoader.LoadMiscTexture ("stone_lock_lv3_T128_RGBA16"); 

			_material [2] = new Material (_material [0]);
			_material [2].mainTexture = ResourcesManager.TextureLoader.LoadMiscTexture ("stone_lock_lv2_T128_RGBA16");

			_material [3] = new Material (_material [0]);
			_material [3].mainTexture = ResourcesManager.TextureLoader.LoadMiscTexture ("stone_lock_lv1_T128_RGBA16");
		}
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
		SkillInstance.exitGameplayEvent += ExitGamePlayFunc;
		if (currentState == 1) ToStateOne();
		else ToStateTwo();
	}

	protected override void _Save(int[] saveArray, ref int saveArrayCounter) {
		saveArray[saveArrayCounter++] = currentState;
		saveArray[saveArrayCounter++] = _roundLeft;
		saveArray[saveArrayCounter++] = _round;
	}

	protected override void _DeActivate()
    {
		base._DeActivate();
		_deActivate = true;
		puzzleGem.DestroyAppendIcon(_refNum);

        puzzleGem.cannotBeErased.SetFalse(this);
        puzzleGem.cannotBeChangedBySkill.SetFalse(this);

        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;	
	}

	void ToStateOne() {
		puzzleGem.AppendIcon (_material[0], _refNum, new Vector3 (0f, 0f, -1f), Vector3.zero, Vector3.one, false, true, false);
	}

	void StartProcessPlayerRoundFunc() {
		stateOneRoundPassed ++;
	}

	void EndWholeRoundFunc()
    {
		if (_deActivate){
			return;
		}
		// Only rounds in which the player moved, or a restore reduces enemy rounds, advance the
		// status.
		if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound) {
			if (currentState == 1) {
				if (stateOneRoundPassed >= 1) {
					_roundLeft = _round;
					ToStateTwo ();
				}
			} else {
				// Each qualifying round removes one round from the lock. Once _roundLeft reaches
				// 0, the condition added in ToStateTwo lets the status deactivate.
				_roundLeft --;
				StartUpdateFlash ();
			}
		}
	}

	void ToStateTwo() {
		// The lock textures are applied to the stage-one icon's transform, so the icon must exist
		// before StartUpdateFlash looks it up.
		if (!puzzleGem.HaveThisAppendIcon(_refNum))	ToStateOne();
		currentState = 2;

        puzzleGem.cannotBeErased.SetTrue(this);
        puzzleGem.cannotBeChangedBySkill.SetTrue(this);
		AddDeActivateCondition( () => {
			if (_roundLeft <= 0) return true;
			return false;
		});
		StartUpdateFlash();
	}

	void StartUpdateFlash() {
		Transform tmp = puzzleGem.GetAppendIconT (_refNum);
		if(tmp == null) return;
		// Chooses the lock texture from the rounds left. With _round 3, entering stage two shows
		// material 1; the next round end (2 left) shows material 2; the one after (1 left) shows
		// material 3. The slightly different z offsets keep each texture drawn in front.
		if (_roundLeft <= 1) {
			if(tmp.GetComponent<Renderer>() != null)
			{
				tmp.GetComponent<Renderer>().sharedMaterial = _material[3];
				tmp.localPosition = new Vector3 (0f, 0f, -1.03f);
			}
		} else if (_roundLeft == 2) {
			if(tmp.GetComponent<Renderer>() != null)
			{
				tmp.GetComponent<Renderer>().sharedMaterial = _material[2];
				tmp.localPosition = new Vector3 (0f, 0f, -1.02f);
			}
		} else {
			if(tmp.GetComponent<Renderer>() != null)
			{
				tmp.GetComponent<Renderer>().sharedMaterial = _material[1];
				tmp.localPosition = new Vector3 (0f, 0f, -1.01f);
			}
		}
	}

	void ExitGamePlayFunc(ref bool skipEnd) {
		SkillInstance.exitGameplayEvent -= ExitGamePlayFunc;
		if(_material != null)
		{
			for(int i = 0;i < _material.Length;i++) _material[i] = null;
			_material = null;
		}
	}

	// ad-hoc method for reset
	public int GetRound() {
		return _round;
	}
	public void SetRound(int value) {
		_round = value;
	}
	/// <summary>
	/// Rebuilds the status from stage one, keeping _round: it deactivates, clears the counters and
	/// flags, then activates again.
	/// </summary>
	public void Reset() {
		_DeActivate ();
		stateOneRoundPassed = 0;
		_refNum = 0;
		_deActivate = false;
		currentState = 1;
		_Activate ();
	}
	public int GetCurrentStage() {
		return currentState;
	}
}
