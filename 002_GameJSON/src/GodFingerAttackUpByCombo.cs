/*
 * Runs the same timed free-move turn as a god finger, with a fixed _time and a combo-gated attack
 * boost in place of generic outcomes. Activate sets up the time bar, overlays and current gem,
 * then hooks five round events. While the shown combo count is at or above _targetCombo, each
 * eaten combo calls DisplayPlayerFaceHint. The first player attack after activation multiplies the
 * aim power of matching monsters once. The end of the whole round lowers blockExtraRound, removes
 * the attack and combo handlers and calls UnDisplayPlayerFaceHint. Finger-up or the start of round
 * processing destroys the overlays.
 */
using OBDEZA;
using UnityEngine;
using Object = UnityEngine.Object;

public class GodFingerAttackUpByCombo : ActiveSkill
{
    public GameObject maskGO;

    MFloatParam _e_time = new MFloatParam();
    MIntParam _e_targetCombo = new MIntParam();
    MFloatParam _e_attackPercent = new MFloatParam();
    MIntParam _e_element = new MIntParam();


    public GameObject[] go = new GameObject[3];
    /// <summary>
    /// An element of -1 means PerformPlayerAttackFunc applies no element filter.
    /// </summary>
    public GodFingerAttackUpByCombo(float time, int targetCombo, float attackPercent, int element = -1)
    {
        _time = time;
        _targetCombo = targetCombo;
        _attackPercent = attackPercent;
        _element = element;
	}

    public float _time
    {
        get => _e_time.Value;
        set => _e_time.Value = value;
    }

    public int _targetCombo
    {
        get => _e_targetCombo.Value;
        set => _e_targetCombo.Value = value;
    }

    /// <summary>
    /// The value is used as a multiplier, not added: 1.5 turns an aim power of 100 into 150.
    /// </summary>
    float _attackPercent
    {
        get => _e_attackPercent.Value;
        set => _e_attackPercent.Value = value;
    }

    int _element
    {
        get => _e_element.Value;
        set => _e_element.Value = value;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        // This is paired with the decrement in EndWholeRoundFunc; unlike GodFinger, no
        // blockForceGameOver flag is set here.
        Puzzle.blockExtraRound ++;
        RestoreGameplay.SaveGame(false);

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.godFinger), true);
        SkillInstance.lab.timePause = true;
        if (Game.runtimeData.isCoopMode)
        {
            CoopModeController.instance.StartMoveGemAndComboCount();
        }

        // The countdown is always overwritten with _time; a negative value gets no keep-current
        // treatment.
        Puzzle.protectedData.timeBarCountDownTime = _time;

        Labyrinth.instance.SetFreeToMoveWithinTime(this, true);

        Puzzle.haveUsedGodFinger = true;

        GUILibObject.currentGUILayer = 12;
        GUILib.addButton(0, 0, 1, 80f / 180f, null);


        maskGO = GUILibObject.tmpGO; //点击一下让生效 during puzzle
        Object.Destroy(CreateRect.tmpR);


        GUILibObject.currentGUILayer = 1;
        GUILib.addPic(0, 1f / 20, 1, 45f / 180, null);

        go[0] = GUILibObject.tmpGO;
        go[0].GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);

        go[0].AddComponent<AnimateOnce_Alpha>().init(0, _time, AniEndAction.DidNotUse_2, _ReturnNormal);

        GUILibObject.currentGUILayer = -8;
        GUILib.addPic(0, 0, 1f, 1f / 20, null);

        go[1] = GUILibObject.tmpGO;
        go[1].GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
        go[1].AddComponent<AnimateOnce_Alpha>().init(0, _time, AniEndAction.DidNotUse_2, _ReturnNormal);

        GUILib.addPic(0, 54f / 180, 1, 44f / 180, null);

        go[2] = GUILibObject.tmpGO;
        go[2].GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
        go[2].AddComponent<AnimateOnce_Alpha>().init(0, _time, AniEndAction.DidNotUse_2, _ReturnNormal);

        Puzzle.currentGem = Puzzle.protectedInstance.puzzleGems[0]; //只有画面上出现的gem才是worldgem，不在画面上是另一个集合。

        Puzzle.lastPos = 0;

        Puzzle.ForceMouseButtonDowm();

        Puzzle.StartNewTimeBar(_time);

        // startProcessPlayerRoundEvent and fingerUpEvent are dropped by their own handlers. The
        // other three are removed in EndWholeRoundFunc, and PerformPlayerAttackFunc also removes
        // itself.
        SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.fingerUpEvent += FingerUpFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
    }

    void EndWholeRoundFunc()
    {
        Puzzle.blockExtraRound --;

        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;

        SkillInstance.UnDisplayPlayerFaceHint(_defaultPlayerMonsterInstance, null);
    }

    /// <summary>
    /// Example: with _targetCombo 5, a combo of 6, _attackPercent 2 and _element -1, every monster
    /// with aim power above 0.1 goes from 100 to 200, gets JumpDigital, and delayPlayerAttack is
    /// set.
    /// </summary>
    void PerformPlayerAttackFunc()
    {
        if(Puzzle.protectedData.comboTextDisplayNum >= _targetCombo)
        {
            bool activated = false;
            for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
            {
                // Monsters with aim power of 0.1 or less are skipped, so they are neither boosted
                // nor counted toward activated.
                if(Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
                {
                    if(_element == -1 || Labyrinth.LevelPlayerMonster[i].mData.mElement == _element)
                    {
                        Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _attackPercent;
                        Labyrinth.LevelPlayerMonster[i].JumpDigital();
                        
                        activated = true;
                    }
                }
            }

            // The sound and the attack delay happen only if at least one monster was boosted.
            if(activated)
            {
                AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true);
                Labyrinth.delayPlayerAttack = true;
            }
        }
        // The handler is unsubscribed whether or not the combo target was met, so only the first
        // attack after activation is checked.
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }

    void _ReturnNormal(Transform t)
    {
        SkillInstance.lab.timePause = false;

        t.gameObject.AddComponent<AnimateOnce_Alpha>().init(0, .5f, AniEndAction.ToTransparent);

        if (maskGO)
        {
            UnityEngine.Object.Destroy(maskGO);
        }
    }

    /// <summary>
    /// Removes its own subscription, so when reached through FingerUpFunc it also stops a later
    /// round start from running it.
    /// </summary>
    void StartProcessPlayerRoundFunc()
    {
        SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;

        for (int i = 0; i < go.Length; i++)
        {
            UnityEngine.Object.Destroy(go[i]);
        }
        UnityEngine.Object.Destroy(maskGO);
    }

    void FingerUpFunc()
    {
        SkillInstance.fingerUpEvent -= FingerUpFunc;
        StartProcessPlayerRoundFunc();
    }

    /// <summary>
    /// Only the combo count is read; every parameter, including the ref percentages, is left
    /// unchanged.
    /// </summary>
    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        if(Puzzle.protectedData.comboTextDisplayNum >= _targetCombo)
        {
            SkillInstance.DisplayPlayerFaceHint(_defaultPlayerMonsterInstance, null);
        }
    }

}
