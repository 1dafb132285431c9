/*
 * Gives a free-move turn of _extraTime seconds with no skill outcomes. Activate raises the shared
 * counters and flags, sets timePause, sets the countdown and time bar, adds a full-width button
 * and three fading pictures, and sets up the first gem. When free movement was not already on, a
 * per-update check switches it off and ends the pause once the player has moved. _ReturnNormal
 * removes the overlays once, whether called from a fade callback or from finger-up.
 * EndWholeRoundFunc undoes the counters and every hook.
 */
using OBDEZA;
using UnityEngine;
using Object = UnityEngine.Object;

public class LowerGodFinger : ActiveSkill
{
    public GameObject maskGO;
    private MFloatParam _e_extraTime = new MFloatParam();
    /// <summary>
    /// Guards _ReturnNormal so the overlays are destroyed only once per activation; Activate resets
    /// it.
    /// </summary>
    private MIntParam _e_returnedToNormal = new MIntParam(0);
    private MFloatParam _e_totalTime = new MFloatParam();

    private GameObject mask1GO;
    private GameObject mask2GO;
    private GameObject mask3GO;

    public LowerGodFinger(float extarTime)
    {
        _extraTime = extarTime;
    }

    public float _extraTime
    {
        get => _e_extraTime.Value;
        set => _e_extraTime.Value = value;
    }

    bool returnedToNormal
    {
        get => _e_returnedToNormal.Value == 1;
        set => _e_returnedToNormal.Value = value ? 1 : 0;
    }

    float totalTime
    {
        get => _e_totalTime.Value;
        set => _e_totalTime.Value = value;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        FloorAttribute.blockForceGameOver = true;

        Puzzle.blockExtraRound ++;
        returnedToNormal = false;
        RestoreGameplay.SaveGame(false);

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.godFinger), true);
        SkillInstance.lab.timePause = true;

        if(Game.runtimeData.isCoopMode)
        {
            CoopModeController.instance.StartMoveGemAndComboCount();
        }

        // Example: an _extraTime of 4 sets the countdown, each fade and the time bar all to 4.
        float timeCap = _extraTime;
        Puzzle.protectedData.timeBarCountDownTime = timeCap;

        totalTime = timeCap;
        Puzzle.protectedData.timeBarCountDownTime = totalTime;

        // The flag is read before SetFreeToMoveWithinTime below, so the move check is hooked only
        // when free movement was not already on at activation.
        if(!Puzzle.protectedData.isFreeToMoveWithinTime)
        {
            UpdateControl.myEvent += CheckIfPlayerHasMoved;
        }
        Labyrinth.instance.SetFreeToMoveWithinTime(this, true);
        // This is a counter, not a flag: it is raised once here and lowered once in
        // EndWholeRoundFunc.
        Puzzle.instance.isFakeFreeToMoveWithinTime ++;

        Puzzle.haveUsedGodFinger = true;

        GUILibObject.currentGUILayer = 12;
        GUILib.addButton(0, 0, 1, 80f / 180f, null);

        maskGO = GUILibObject.tmpGO; //点击一下让生效 during puzzle
        Object.Destroy(CreateRect.tmpR);

        GUILibObject.currentGUILayer = 1;
        GUILib.addPic(0, 1f / 20, 1, 45f / 180, null);
        mask1GO = GUILibObject.tmpGO;
        mask1GO.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
        mask1GO.AddComponent<AnimateOnce_Alpha>().init(0, totalTime, AniEndAction.DidNotUse_2, _ReturnNormal);

        GUILibObject.currentGUILayer = -8;
        GUILib.addPic(0, 0, 1f, 1f / 20, null);
        mask2GO = GUILibObject.tmpGO;
        mask2GO.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
        mask2GO.AddComponent<AnimateOnce_Alpha>().init(0, totalTime, AniEndAction.DidNotUse_2, _ReturnNormal);

        GUILib.addPic(0, 54f / 180, 1, 44f / 180, null);
        mask3GO = GUILibObject.tmpGO;
        mask3GO.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
        mask3GO.AddComponent<AnimateOnce_Alpha>().init(0, totalTime, AniEndAction.DidNotUse_2, _ReturnNormal);

        Puzzle.currentGem = Puzzle.protectedInstance.puzzleGems[0]; //只有画面上出现的gem才是worldgem，不在画面上是另一个集合。

        Puzzle.lastPos = 0;

        Puzzle.ForceMouseButtonDowm();

        Puzzle.StartNewTimeBar(totalTime);


        SkillInstance.fingerUpEvent += FingerUpFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    void EndWholeRoundFunc()
    {
        Puzzle.blockExtraRound --;
        Puzzle.instance.isFakeFreeToMoveWithinTime--;

        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.fingerUpEvent -= FingerUpFunc;
        // The move check is also removed here in case the player never moved; removing a handler
        // that is not subscribed does nothing.
        UpdateControl.myEvent -= CheckIfPlayerHasMoved;

        FloorAttribute.blockForceGameOver = false;
    }

    void CheckIfPlayerHasMoved()
    {
        // Runs on the first update after a move: free movement ends and the pause lifts, even
        // while the fades are still running.
        if(Puzzle.protectedData.haveMoved)
        {
            Labyrinth.instance.SetFreeToMoveWithinTime(this, false);
            SkillInstance.lab.timePause = false;
            UpdateControl.myEvent -= CheckIfPlayerHasMoved;
        }
    }

    /// <summary>
    /// The optional parameter lets FingerUpFunc call this directly; the picture's transform is not
    /// used.
    /// </summary>
    void _ReturnNormal(Transform t = null)
    {
        if (!returnedToNormal)
        {
            returnedToNormal = true;
            SkillInstance.lab.timePause = false;
            Object.Destroy(maskGO);
            Object.Destroy(mask1GO);
            Object.Destroy(mask2GO);
            Object.Destroy(mask3GO);
        }
    }


    void FingerUpFunc()
    {
        SkillInstance.fingerUpEvent -= FingerUpFunc;
        _ReturnNormal();
    }

}
