/*
 * Gives the player a timed free-move turn. Activate first checks an optional activation condition,
 * then applies the configured skill outcomes, sets timePause, sets and starts a time bar, lays a
 * full-width button and three fading pictures over the screen, and calls ForceMouseButtonDowm with
 * the first puzzle gem as the current gem. It then hooks round events. Finger-up or the start of
 * player-round processing destroys the overlays. The end of the whole round, or its prevent-end
 * event, deactivates the outcomes and undoes the static counters and flags that Activate set.
 * Separately, the constructor can hook events that reduce cooldown before each active skill use,
 * until a monster merge or integration starts.
 */
using OBDEZA;
using UnityEngine;


public class GodFinger : ActiveSkill
{
    public GameObject maskGO;

    readonly SkillOutcome _skillOutcome;
    readonly SkillCondition _skillCondition;
    readonly SkillCondition _skillConditionToActivate;

    /// <summary>
    /// Outcomes are paired with _skillConditions by index only when both arrays have the same
    /// length; otherwise every outcome runs with a null condition.
    /// </summary>
    readonly SkillOutcome[] _skillOutcomes;
    readonly SkillCondition[] _skillConditions;

    readonly int _reduceCdAmount;
    protected MFloatParam _e_oriTime = new MFloatParam();
    MIntParam _e_notCountRound = new MIntParam(0);

    /// <summary>
    /// These are the three fading pictures made in Activate; they are destroyed in both
    /// StartProcessPlayerRoundFunc and EndWholeRoundFunc.
    /// </summary>
    public GameObject[] go = new GameObject[3];

    public GodFinger(float time, bool notCountRound = false, SkillOutcome skillOutcome = null, SkillCondition skillCondition = null,
        SkillCondition skillConditionToActivate = null, SkillOutcome[] skillOutcomes = null, SkillCondition[] skillConditions = null,
        bool reduceCDWhenOtherPlayerMonsterUseActiveSkill = false, int reduceCdAmount = 0)
    {
        _reduceCdAmount = reduceCdAmount;
        _oriTime = time;
        _notCountRound = notCountRound;
        _skillOutcome = skillOutcome;
        _skillCondition = skillCondition;
        _skillConditionToActivate = skillConditionToActivate;
        _skillOutcomes = skillOutcomes;
        _skillConditions = skillConditions;
        // These three subscriptions outlive any single activation;
        // MonsterStartMergeOrIntegrationFunc is the only code here that removes them.
        if(reduceCDWhenOtherPlayerMonsterUseActiveSkill)
        {
            SkillInstance.afterSkillCancelEvent += AfterSkillCancelEvent;
            SkillInstance.beforeUseActiveSkillEvent += BeforeUseActiveSkillFunc;
            SkillInstance.monsterStartMergeOrIntegrationEvent += MonsterStartMergeOrIntegrationFunc;
        }
    }

    public float _oriTime
    {
        get => _e_oriTime.Value;
        set => _e_oriTime.Value = value;
    }

    bool _notCountRound
    {
        get => _e_notCountRound.Value == 1;
        set => _e_notCountRound.Value = value ? 1 : 0;
    }

    void MonsterStartMergeOrIntegrationFunc()
    {
        SkillInstance.monsterStartMergeOrIntegrationEvent -= MonsterStartMergeOrIntegrationFunc;
        SkillInstance.afterSkillCancelEvent -= AfterSkillCancelEvent;
        SkillInstance.beforeUseActiveSkillEvent -= BeforeUseActiveSkillFunc;
    }

    void AfterSkillCancelEvent()
    {
        // A cancelled skill re-adds this handler; any existing copy is removed first so it stays
        // subscribed only once.
        SkillInstance.beforeUseActiveSkillEvent -= BeforeUseActiveSkillFunc;
        SkillInstance.beforeUseActiveSkillEvent += BeforeUseActiveSkillFunc;
    }

    /// <summary>
    /// The activator argument is ignored. Each time beforeUseActiveSkillEvent fires, a fresh
    /// SO_ReduceCD of _reduceCdAmount, targeted as SELF, is applied to
    /// _defaultPlayerMonsterInstance with no condition.
    /// </summary>
    void BeforeUseActiveSkillFunc(PlayerMonsterInstance activator)
    {
        SO_ReduceCD skillOutcome = new SO_ReduceCD(_reduceCdAmount, PlayerMonsterGetType.SELF);
        skillOutcome.Activate(null, _defaultPlayerMonsterInstance);
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        // A failed activation condition returns before any shared flag, counter or event is
        // touched, so no cleanup is owed.
        if (_skillConditionToActivate != null && !_skillConditionToActivate.IsValid())
        {
            return;
        }

        FloorAttribute.blockForceGameOver = true;

        // With _notCountRound, blockHaveMoved stays true until EndWholeRoundFunc, which also
        // starts RemoveBlock for the block added in StartProcessPlayerRoundFunc.
        if (_notCountRound)
        {
            Puzzle.instance.blockHaveMoved = true;
        }

        if (_skillOutcome != null)
        {
            _skillOutcome.Activate(_skillCondition, playerMonster);
        }
        if (_skillOutcomes != null)
        {
            for(int i = 0; i < _skillOutcomes.Length; ++i)
            {
                if(_skillOutcomes[i] != null)
                {
                    // Example: three outcomes with two conditions fail this check, so all three
                    // run with a null condition.
                    if (_skillConditions!= null && _skillConditions.Length == _skillOutcomes.Length)
                    {
                        _skillOutcomes[i].Activate(_skillConditions[i], playerMonster);
                    }
                    else
                    {
                        _skillOutcomes[i].Activate(null, playerMonster);
                    }
                }
            }
        }

        // The counter is raised once here and lowered once in EndWholeRoundFunc; the save runs
        // after the outcomes have been applied.
        Puzzle.blockExtraRound ++;
        RestoreGameplay.SaveGame(false);

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.godFinger), true);
        SkillInstance.lab.timePause = true;
        if (Game.runtimeData.isCoopMode)
        {
            CoopModeController.instance.StartMoveGemAndComboCount();
        }

        // Example: an _oriTime of -1 with a current countdown of 5 keeps 5, while an _oriTime of 8
        // gives 8. The chosen value also sets the fade lengths and the new time bar.
        float fingerTime = 0;
        if (_oriTime < 0)
        {
            fingerTime = Puzzle.protectedData.timeBarCountDownTime;
        }
        else
        {
            fingerTime = _oriTime;
        }

        Puzzle.protectedData.timeBarCountDownTime = fingerTime;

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

        // _ReturnNormal is handed to all three fades; its Unity null check on maskGO keeps a later
        // call from destroying an object that is already gone.
        go[0].AddComponent<AnimateOnce_Alpha>().init(0, fingerTime, AniEndAction.DidNotUse_2, _ReturnNormal);

        GUILibObject.currentGUILayer = -8;
        GUILib.addPic(0, 0, 1f, 1f / 20, null);

        go[1] = GUILibObject.tmpGO;
        go[1].GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
        go[1].AddComponent<AnimateOnce_Alpha>().init(0, fingerTime, AniEndAction.DidNotUse_2, _ReturnNormal);

        GUILib.addPic(0, 54f / 180, 1, 44f / 180, null);

        go[2] = GUILibObject.tmpGO;
        go[2].GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
        go[2].AddComponent<AnimateOnce_Alpha>().init(0, fingerTime, AniEndAction.DidNotUse_2, _ReturnNormal);

        Puzzle.currentGem = Puzzle.protectedInstance.puzzleGems[0]; //只有画面上出现的gem才是worldgem，不在画面上是另一个集合。

        // The current gem and lastPos are set before ForceMouseButtonDowm, so that call starts
        // from the first puzzle gem.
        Puzzle.lastPos = 0;

        Puzzle.ForceMouseButtonDowm();

        Puzzle.StartNewTimeBar(fingerTime);


        // These are subscribed only after the overlays exist, because the handlers destroy them;
        // each of the four is removed again by the handlers themselves.
        SkillInstance.preventEndWholeRoundEvent += PreventEndWholeRoundFunc;
        SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.fingerUpEvent += FingerUpFunc;
    }

    /// <summary>
    /// EndWholeRoundFunc removes both this handler and itself, so whichever of the two events fires
    /// first does the cleanup, and only once.
    /// </summary>
    void PreventEndWholeRoundFunc()
    {
        EndWholeRoundFunc();
    }

    /// <summary>
    /// Deactivates every non-null outcome, and with _notCountRound clears blockHaveMoved and starts
    /// RemoveBlock for this skill. It also lowers blockExtraRound and clears blockForceGameOver.
    /// </summary>
    void EndWholeRoundFunc()
    {
        if(_skillOutcome != null)
        {
            _skillOutcome.DeActivate();
        }

        if(_skillOutcomes != null)
        {
            for(int i = 0; i < _skillOutcomes.Length; ++i)
            {
                if(_skillOutcomes[i] != null)
                {
                    _skillOutcomes[i].DeActivate();
                }
            }
        }

        if (_notCountRound)
        {
            CoroutineControl.instance.StartCoroutine(SkillInstance.RemoveBlock(this, .1f));
            Puzzle.instance.blockHaveMoved = false;
        }
        Puzzle.blockExtraRound--;

        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.preventEndWholeRoundEvent -= PreventEndWholeRoundFunc;

        for (int i = 0; i < go.Length; i ++)
        {
            UnityEngine.Object.Destroy(go[i]);
        }
        UnityEngine.Object.Destroy(maskGO);

        FloorAttribute.blockForceGameOver = false;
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
    /// This runs from startProcessPlayerRoundEvent or through FingerUpFunc. With _notCountRound it
    /// adds this skill's block, which EndWholeRoundFunc later removes. It also drops the finger-up
    /// handler so the teardown is not repeated from that route.
    /// </summary>
    void StartProcessPlayerRoundFunc()
    {
        if (_notCountRound)
        {
            SkillInstance.AddBlock(this);
        }

        SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
        SkillInstance.fingerUpEvent -= FingerUpFunc;

        for (int i = 0; i < go.Length; i++)
        {
            UnityEngine.Object.Destroy(go[i]);
        }
        UnityEngine.Object.Destroy(maskGO);
    }

    /// <summary>
    /// Removes itself first; the call below also unsubscribes startProcessPlayerRoundEvent, so a
    /// later round start does nothing more here.
    /// </summary>
    void FingerUpFunc()
    {
        SkillInstance.fingerUpEvent -= FingerUpFunc;
        StartProcessPlayerRoundFunc();
    }

}
