/*
 * Turn-limited player status that, when gems start to drop, rearranges gems above a height
 * threshold so the chosen element fills the cells found by scanning rows and columns. It does this
 * by swapping element and level with matching gems in the same area. ConsecutiveDropAS only plays
 * a sound and hands its settings to a new ConsecutiveDropASStatus. The status's Activate picks an
 * icon, may replace the outcome and subscribes StartDropGemFunc and CheckForSpecialStatus to
 * SkillInstance events, and DeActivate removes them. Save writes a tagged int record that the
 * array-reading constructor reads back, rebuilding the outcome and grouping from the skill id.
 */
using System.Collections.Generic;
using UnityEngine;
using OBDEZA;

public class ConsecutiveDropAS : PlayerStatusActiveSkill
{
    /// <summary>
    /// Public so the status's save-restoring constructor can take the outcome from a freshly built
    /// skill with the same id.
    /// </summary>
    public SkillOutcome _skillOutcome;
    private MIntParam _e_element = new MIntParam();
    private MIntParam _e_specialStatusType = new MIntParam();

    public ConsecutiveDropAS(int element, int numOfTurn, int id, int specialStatusType = 0, SkillOutcome skillOutcome = null, int[] overrideGrouping = null)
    {
        _numOfTurn = numOfTurn;
        _id = id;
        // With no override, grouping falls back to the single value 73; the status's load path
        // uses the same fallback.
        _grouping = overrideGrouping ?? new int[] { 73 };
        _element = element;
        _specialStatusType = specialStatusType;
        _skillOutcome = skillOutcome;
    }

    private int _element {
        get {
            return this._e_element.Value;
        }
        set {
            this._e_element.Value = value;
        }
    }
    private int _specialStatusType {
        get {
            return this._e_specialStatusType.Value;
        }
        set {
            this._e_specialStatusType.Value = value;
        }
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill), true, false);
        // Each use creates a new status; the outcome object is handed over by reference, so the
        // skill and its status share it unless the status replaces it.
        SkillInstance.lab.AddStatus(new ConsecutiveDropASStatus(playerMonsterInstance, _element, _numOfTurn, _id, _specialStatusType, _skillOutcome, (int[])_grouping), true);
    }

}



public class ConsecutiveDropASStatus : PlayerStatus
{
    /// <summary>
    /// Scratch lists rebuilt on every drop event. removedGem holds gems above the height threshold,
    /// and correctElementGem holds the board indices of those gems that have the chosen element.
    /// priorityPos holds the board indices (x + y * 6) picked to receive that element.
    /// </summary>
    private List<PuzzleGem> removedGem = new List<PuzzleGem>(60);
    private List<int> correctElementGem = new List<int>(60);
    private List<int> priorityPos = new List<int>(60);

    private SkillOutcome _skillOutcome;
    private MIntParam _e_element = new MIntParam();
    /// <summary>
    /// Budget of positions still allowed into priorityPos: raised once per matching gem counted,
    /// lowered once per accepted position.
    /// </summary>
    private MIntParam _ecorrectElementCounter = new MIntParam();
    private MIntParam _eoriNumCorrectElement = new MIntParam();
    private MIntParam _e_specialStatusType = new MIntParam();




    public ConsecutiveDropASStatus(PlayerMonsterInstance playerMonsterInstance, int element, int numOfTurn, int id, int specialStatusType, SkillOutcome skillOutcome, int[] overrideGrouping)
    {
        _playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
        this.id = id;
        _element = element;
        _specialStatusType = specialStatusType;
        grouping = overrideGrouping;
        _skillOutcome = skillOutcome;
    }


    /// <summary>
    /// Reads the five values Save writes after its leading tag, in the same order: owner index,
    /// turns left, id, element, special type.
    /// </summary>
    public ConsecutiveDropASStatus(int[] saveArray, ref int saveArrayCounter)
    {
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        _element = saveArray[saveArrayCounter++];
        _specialStatusType = saveArray[saveArrayCounter++];


        // Outcome and grouping are not in the save; they come from the skill built for this id and
        // stay unset if that id does not yield a ConsecutiveDropAS.
        var skill = ActiveSkill.SkillInit(id) as ConsecutiveDropAS;
        if (skill != null)
        {
            _skillOutcome = skill._skillOutcome;
            grouping = (int[])(skill._grouping ?? new int[] { 73 });
        }
    }

    private int _element {
        get {
            return this._e_element.Value;
        }
        set {
            this._e_element.Value = value;
        }
    }
    private int correctElementCounter {
        get {
            return this._ecorrectElementCounter.Value;
        }
        set {
            this._ecorrectElementCounter.Value = value;
        }
    }
    private int oriNumCorrectElement {
        get {
            return this._eoriNumCorrectElement.Value;
        }
        set {
            this._eoriNumCorrectElement.Value = value;
        }
    }
    private int _specialStatusType {
        get {
            return this._e_specialStatusType.Value;
        }
        set {
            this._e_specialStatusType.Value = value;
        }
    }



    public override void Activate()
    {
        // Elements 1 to 6 each pick an icon; any other value leaves iconIndex unchanged.
        switch (_element)
        {
            case 1:
                iconIndex = IconIndex.ICON072;
                break;

            case 2:
                iconIndex = IconIndex.ICON071;
                break;

            case 3:
                iconIndex = IconIndex.ICON073;
                break;

            case 4:
                iconIndex = IconIndex.ICON070;
                break;

            case 5:
                iconIndex = IconIndex.ICON074;
                break;

            case 6:
                iconIndex = IconIndex.ICON116;
                break;
        }


        // Types 2 and 3 replace any outcome given at construction with a linear gem-changing
        // outcome for this element, differing only in the extra true flag; other types keep the
        // given outcome, possibly null.
        switch (_specialStatusType)
        {
            case 2:
                _skillOutcome = new SO_AmendGemElementLinear(_element, 0, 0, 8, 1);
                break;

            case 3:
                _skillOutcome = new SO_AmendGemElementLinear(_element, 0, 0, 8, 1, true);
                break;
        }

        if (_skillOutcome != null)
            _skillOutcome.Activate(null, _playerMonsterInstance, false);

        // Each call adds one subscription per handler, so Activate and DeActivate must be paired
        // or a handler runs more than once per event.
        SkillInstance.startDropGemEvent += StartDropGemFunc;
        SkillInstance.endUseSkillEvent += CheckForSpecialStatus;
    }

    /// <summary>
    /// Runs after a skill is used, and its parameters are ignored. Type 0 maxes the
    /// matching-element attack increase on each battle-zone enemy. Types 1 and 2 max the multiplier
    /// of player KeepEraseElementToBuffElementAttackStatus with status type 1, and type 3 does so
    /// for status type 3. The game is saved for every type, including unmatched ones.
    /// </summary>
    void CheckForSpecialStatus(ActiveSkill activeSkill = null, PlayerMonsterInstance playerMonsterInstance = null)
    {
        switch (_specialStatusType)
        {
            case 0:
                for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
                {
                    if (Labyrinth.BattleZoneEnemy[i].myStatus != null &&
                        Labyrinth.BattleZoneEnemy[i].myStatusCounter > 0)
                    {
                        for (int j = 0; j < Labyrinth.BattleZoneEnemy[i]
                            .myStatus.Length;
                            j++)
                        {
                            if (Labyrinth.BattleZoneEnemy[i].myStatus[j] != null && Labyrinth.BattleZoneEnemy[i].myStatus[j] is IncreaseAttackIfContinueDamageWithSameElementStatus)
                            {
                                var status = Labyrinth.BattleZoneEnemy[i].myStatus[j] as IncreaseAttackIfContinueDamageWithSameElementStatus;
                                if (status != null && status.GetElement() == this._element)
                                {
                                    status.SetCurrentAttackIncreasePercent(status.GetMaxCurrentAttackIncreasePercent());
                                    SkillInstance.DisplayPlayerFaceHint(status._playerMonsterInstance);
                                    // Leaves this enemy's status array after the first match, so
                                    // at most one status per enemy is set and hinted; the outer
                                    // loop still visits every enemy.
                                    break;
                                }
                            }
                        }
                    }
                }

                break;

            case 1:
            case 2:
                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
                {
                    if (Labyrinth.LevelPlayerMonster[i].singlePlayerStatus != null 
                        && Labyrinth.LevelPlayerMonster[i].singlePlayerStatus is KeepEraseElementToBuffElementAttackStatus) {
                        var status = Labyrinth.LevelPlayerMonster[i].singlePlayerStatus as KeepEraseElementToBuffElementAttackStatus;
                        if (status != null && status.GetElement() == _element && status.GetStatusType() == 1)
                        {
                            status.SetCurrentMultiplier(status.GetMaxMultiplier());
                        }
                    }
                }
                break;

            case 3:
                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
                {
                    if (Labyrinth.LevelPlayerMonster[i].singlePlayerStatus != null 
                        && Labyrinth.LevelPlayerMonster[i].singlePlayerStatus is KeepEraseElementToBuffElementAttackStatus) {
                        var status = Labyrinth.LevelPlayerMonster[i].singlePlayerStatus as KeepEraseElementToBuffElementAttackStatus;
                        if (status != null && status.GetElement() == _element && status.GetStatusType() == 3)
                        {
                            status.SetCurrentMultiplier(status.GetMaxMultiplier());
                        }
                    }
                }
                break;
        }
        RestoreGameplay.SaveGame(false);
    }

    public override void DeActivate()
    {
        SkillInstance.startDropGemEvent -= StartDropGemFunc;
        SkillInstance.endUseSkillEvent -= CheckForSpecialStatus;
        if (_skillOutcome != null)
            _skillOutcome.DeActivate();
    }

    /// <summary>
    /// Works in three passes: collect gems above the threshold and count those of the chosen
    /// element, pick up to that many target cells by scanning runs from each collected gem, then
    /// swap element and level so every target holds the chosen element.
    /// </summary>
    void StartDropGemFunc() 
    {
        removedGem.Clear();
        priorityPos.Clear();
        correctElementGem.Clear();

        // The threshold rises one gem width per row beyond five: with vertLineCount 5 it is -2.8,
        // with 7 it is -2.8 plus two puzzleWorldWidth.
        float minumumY = -2.8f + ((Puzzle.vertLineCount - 5) * Puzzle.puzzleWorldWidth);
        for (int b = 0; b < Puzzle.numOfPuzzleGem; b++)
        {
            if (Puzzle.instance.puzzleGems[b].myT.position.y > minumumY)
            {
                removedGem.Add(Puzzle.instance.puzzleGems[b]);
                if (Puzzle.instance.puzzleGems[b].element == _element) {
                    correctElementCounter++;
                    correctElementGem.Add(b);
                }
            }
        }

        oriNumCorrectElement = correctElementCounter;
        for (int i = 0; i < removedGem.Count; i++)
        {
            // No new scan starts once the budget is spent; AddToFinalPool also refuses cells at
            // zero, so a scan can stop part way through a run.
            if (correctElementCounter <= 0) {
                break;
            }
            int currentPos_X = removedGem[i].xPos;
            int currentPos_Y = removedGem[i].yPos;
            AttemptAdd(currentPos_X, currentPos_Y);
        }

        int swapIndex = 0;
        // Matching gems already on a target cell are removed from the donor list, so no gem is
        // used both as target and donor.
        correctElementGem = ArraySetLib.SetDifference(correctElementGem, priorityPos);
        // Targets already holding the element are skipped without using a donor. When the counter
        // starts from the number of matching gems, donors cover every remaining target. For
        // example, 4 matching gems with 1 already on a target leaves 3 donors for at most 3 other
        // targets.
        for (int i = 0; i < priorityPos.Count; i++)
        {
            int typePosElement = Puzzle.instance.puzzleGems[priorityPos[i]].element;
            if (typePosElement == _element) {
                continue;
            }
            int typePosLv = Puzzle.instance.puzzleGems[priorityPos[i]].gemLv;
            // Element and level are exchanged instead of gem objects, so transforms stay in place
            // and only the appearance of both gems is refreshed.
            Puzzle.instance.puzzleGems[priorityPos[i]].element = Puzzle.instance.puzzleGems[correctElementGem[swapIndex]].element;
            Puzzle.instance.puzzleGems[priorityPos[i]].gemLv = Puzzle.instance.puzzleGems[correctElementGem[swapIndex]].gemLv;
            Puzzle.instance.puzzleGems[priorityPos[i]].UpdateAppearance(64);

            Puzzle.instance.puzzleGems[correctElementGem[swapIndex]].element = typePosElement;
            Puzzle.instance.puzzleGems[correctElementGem[swapIndex]].gemLv = typePosLv;
            Puzzle.instance.puzzleGems[correctElementGem[swapIndex]].UpdateAppearance(64);

            swapIndex++;
        }
    }

    /// <summary>
    /// Membership is checked by object reference with a linear search over removedGem.
    /// </summary>
    bool HaveThisIndex(int x, int y)
    {
        if (removedGem.IndexOf(Puzzle.instance.puzzleGems[x + (y * 6)]) == -1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Adds a board index at most once and spends one unit of budget per new index; repeats and
    /// calls at zero budget do nothing.
    /// </summary>
    void AddToFinalPool(int x, int y)
    {
        if (correctElementCounter <= 0) {
            return;
        }
        int pos = x + (y * 6);
        if (priorityPos.IndexOf(pos) != -1)
        {
            return;
        }
        priorityPos.Add(pos);
        correctElementCounter--;
    }

    /// <summary>
    /// A direction whose next two cells are both collected is scanned first: horizontally from posX
    /// itself, vertically from the row below posY. The other direction is scanned afterwards, so
    /// both runs are always tried and the flags only set the order, which matters when the budget
    /// runs out. For a gem at (1,0) with (2,0) and (3,0) collected, the row run goes before the
    /// column run.
    /// </summary>
    void AttemptAdd(int posX, int posY) {
        int i = posX;
        bool horizontalScanned = false;
        bool verticalScanned = false;
        if (HaveThisIndex(posX + 1, posY) && HaveThisIndex(posX + 2, posY))
        {
            horizontalScanned = true;
            while (i < 6)
            {
                if (HaveThisIndex(i, posY))
                {
                    AddToFinalPool(i, posY);
                    i++;
                }
                else
                {
                    break;
                }
            }
        }
        int j = posY + 1;
        if (HaveThisIndex(posX, posY + 1) && HaveThisIndex(posX, posY + 2))
        {
            verticalScanned = true;
            while (j < Puzzle.vertLineCount)
            {
                if (HaveThisIndex(posX, j))
                {
                    AddToFinalPool(posX, j);
                    j++;
                }
                else
                {
                    break;
                }
            }
        }
        if (!horizontalScanned)
        {
            while (i < 6)
            {
                if (HaveThisIndex(i, posY))
                {
                    AddToFinalPool(i, posY);
                    i++;
                }
                else
                {
                    break;
                }
            }
        }
        if (!verticalScanned)
        {
            while (j < Puzzle.vertLineCount)
            {
                if (HaveThisIndex(posX, j))
                {
                    AddToFinalPool(posX, j);
                    j++;
                }
                else
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Writes six ints: the tag 61, then the five fields the array-reading constructor reads back;
    /// outcome and grouping are rebuilt from the id instead.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 61;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = _element;
        saveArray[saveArrayCounter++] = _specialStatusType;
    }
}
