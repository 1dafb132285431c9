/*
 * Counts combos of chosen elements during a round and, when gems start to fall, rewrites that many
 * gems in the caster's own column to a target element and level. Activate resets the count, checks
 * the leader and helper pairing and hooks four static SkillInstance events. EatComboFunc raises
 * _dropNum, and StartDropGemFunc calls SetDropGemsList and then ResetDropGemsList before reporting
 * the skill use. EndWholeRoundFunc clears the count after a round with a move. A level-2 or
 * status-bearing gem that gets overwritten has its element, level and a cloned status moved onto a
 * random candidate gem when one is free.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AmendDropGemOnSelfColunmForEveryXComboPS : PassiveSkill2
{
	/// <summary>
	/// Stores the settings; a null or empty eraseElement falls back to elements 1 through 6.
	/// isCountFirstDetect and isCountDropCombo decide which phase's combos are counted.
	/// </summary>
	public AmendDropGemOnSelfColunmForEveryXComboPS(int id, int toElement, bool toLv2, int[] eraseElement, bool isCountFirstDetect = true, bool isCountDropCombo = false, SkillCondition skillConditon = null)
    {
        // 参数
        _toLv2 = toLv2;
        _toElement = toElement;

        _skillCondition = skillConditon;

        _id = id;

        if (eraseElement == null || eraseElement.Length == 0)
        {
            eraseElement = new int[] { 1, 2, 3, 4, 5, 6 };
        }
        _eraseElement = new OBDEZA.MIntParam[eraseElement.Length];
        for (int i = 0; i < _eraseElement.Length; ++i)
        {
            _eraseElement[i] = new OBDEZA.MIntParam();
            _eraseElement[i].Value = eraseElement[i];
        }
        _isCountFirstDetect = isCountFirstDetect;
        _isCountDropCombo = isCountDropCombo;

        this.groupId = PassiveSkill2.GroupId.DropGemOnSelfColunmForEveryXComboPS;
	}

    /// <summary>
    /// _id and _toElement live inside MIntParam holders and are read back through these properties;
    /// _id is compared with the leader's and helper's skill ids.
    /// </summary>
    private OBDEZA.MIntParam _e_id = new OBDEZA.MIntParam();
    private int _id
    {
        get { return _e_id.Value; }
        set { _e_id.Value = value; }
    }

    private OBDEZA.MIntParam _e_dropElement = new OBDEZA.MIntParam();
    private int _toElement
    {
        get { return _e_dropElement.Value; }
        set { _e_dropElement.Value = value; }
    }

    private OBDEZA.MIntParam[] _eraseElement;
    private bool _isHaveSameGroupID;
    private PlayerMonsterInstance _playerMonsterInstance;
    private readonly bool _isCountFirstDetect;
    private readonly bool _isCountDropCombo;

    /// <summary>
    /// Starts true, turns false in StartDropGemFunc and becomes true again at the end of a moved
    /// round; it picks whether _isCountFirstDetect or _isCountDropCombo gates counting.
    /// </summary>
    bool _isDuringFirstDetect = true;
    bool _isAmend1stBottomGem = true;

    /// <summary>
    /// Own-column gems still to rewrite; each counted combo adds one and SetDropGemsList spends it
    /// one gem at a time.
    /// </summary>
    private int _dropNum;
    private SkillCondition _skillCondition;

    private bool _toLv2;
    /// <summary>
    /// Set only in Activate and never cleared, so once true SetDropGemsList returns at once for the
    /// rest of this instance's life.
    /// </summary>
    private bool _blockedSkill=false;

    public override void Activate(PlayerMonsterInstance caster)
    {
        _dropNum = 0;
        if (_skillCondition != null)
        {
            _skillCondition.Activate(caster);
        }

        _playerMonsterInstance = caster;

        //检查主角队长技
        int[] blockedSkill1 = new int[] {
                        691, 692, 693, 694, 695,
                        907, 908, 909, 910, 911, 912, 913, 914, 915,
                        1131, 1132, 1133, 1134, 1135,1260,1261,1271,1282};//加入1260,1261
        // Blocks this instance only when its id equals the helper's skill id and the leader's
        // skill id is in the list; a leader holding this skill is not blocked here.
        if (Labyrinth.helperPassiveSkill != null && Labyrinth.helperPassiveSkill.skillId == _id && Labyrinth.leaderPassiveSkill != null && blockedSkill1.Contains(Labyrinth.leaderPassiveSkill.skillId))
            _blockedSkill = true;
        // 事件监听
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += EventCalledBeforeNewGemMoveDownFunc;
        SkillInstance.startDropGemEvent += StartDropGemFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    /// <summary>
    /// Indexed by element 1 to 6, with slot 0 left null. _isDropGem flags rewritten gems by board
    /// index and has 48 entries, so board indices must stay below 48.
    /// </summary>
    public List<PuzzleGem>[] _dropGemsList;
    public bool[] _isDropGem = new bool[48];
    public void SetDropGemsList()
    {

        if (_blockedSkill)
            return;
        // Rebuilds only when null; StartDropGemFunc calls ResetDropGemsList right after this, so
        // each drop starts from a fresh list.
        if (_dropGemsList == null)
        {
            _dropGemsList = new List<PuzzleGem>[7];
            for (int i = 1; i < _dropGemsList.Length; ++i)
            {
                _dropGemsList[i] = new List<PuzzleGem>();
            }
            // Gems above this y line count as on the board. With vertLineCount 5 the line is -2.8,
            // and each extra row lifts it by one puzzleWorldWidth; for example, 6 rows with a
            // width of 0.9 gives -1.9.
            float height_x = -2.8f + (Puzzle.vertLineCount - 5) * Puzzle.puzzleWorldWidth;
            List<PuzzleGem> list = new List<PuzzleGem>();    //存放可替换的PuzzleGem
            List<GemStatus> listStatus = new List<GemStatus>();    //存放原有的状态
            List<int> listeElement = new List<int>();    //存放原先的属性
            List<int> listeGemLv = new List<int>();  //存放原先的珠子等级
            // One pass in board order. While _dropNum is positive, own-column gems are rewritten,
            // one per point. After it reaches zero, later own-column gems of any level or status
            // become candidates. Gems in other columns become candidates only when they are level
            // 1 and status-free, and only if their column does not belong to a leader or helper
            // with this same skill id.
            for (int i = 0; i < Puzzle.numOfPuzzleGem; ++i)
            {
                PuzzleGem puzzleGem = Puzzle.instance.puzzleGems[i];
                if (_dropNum > 0)
                {
                    if (puzzleGem.myT.position.y > height_x && puzzleGem.colIndex == _playerMonsterInstance._team)   //如果是自己方的区域
                    {
                        // Before the overwrite, a level-2 or status-bearing gem's element, level
                        // and status clone are saved at the same index of three parallel lists; a
                        // null status slot means none. Plain gems are overwritten without saving.
                        if (puzzleGem.gemLv == 2 || puzzleGem.HaveStatus<GemStatus>())  //如果自己方存在宝石lv2或者已存在的效果，先暂存，然后把准备替换的属性替换进去
                        {
                            listeElement.Add(puzzleGem.element);
                            listeGemLv.Add(puzzleGem.gemLv);
                            if (puzzleGem.HaveStatus<GemStatus>() && puzzleGem.GetStatus<GemStatus>() != null)
                            {
                                listStatus.Add(puzzleGem.GetStatus<GemStatus>().MyClone());
                            }
                            else
                            {
                                listStatus.Add(null);
                            }
                        }
                        _dropNum--;
                        puzzleGem.element = _toElement;
                        puzzleGem.gemLv = _toLv2 ? 2 : 1;
                        puzzleGem.UpdateAppearance();
                        // Filed under _toElement, because element was set just above.
                        _dropGemsList[puzzleGem.element].Add(puzzleGem);
                        _isDropGem[i] = true;
                        continue;
                    }
                }
                if (_dropNum <= 0)
                {
                    if (puzzleGem.myT.position.y > height_x && puzzleGem.colIndex == _playerMonsterInstance._team)
                    {
                        list.Add(puzzleGem);
                        continue;
                    }
                }
                //什么都不符合且对方颜色是lv1无状态，可以准备进行替换
                if (puzzleGem.myT.position.y > height_x && puzzleGem.colIndex != _playerMonsterInstance._team && puzzleGem.gemLv == 1 && !puzzleGem.HaveStatus<GemStatus>())
                {
                    if (Labyrinth.leaderPassiveSkill == null || Labyrinth.playerLeader == null || Labyrinth.leaderPassiveSkill.skillId != _id || puzzleGem.colIndex != Labyrinth.playerLeader._team)
                    {
                        if (Labyrinth.helperPassiveSkill == null || Labyrinth.playerHelper == null || Labyrinth.helperPassiveSkill.skillId != _id || puzzleGem.colIndex != Labyrinth.playerHelper._team)
                        {
                            list.Add(puzzleGem);
                        }
                    }
                }
            }
            //开始替换属性保存在另外列表中
            List<PuzzleGem> replacedPool = new List<PuzzleGem>();
            // Each saved entry goes to a random candidate not used yet; once the candidates run
            // out, the remaining entries are dropped. With 2 saved entries and 5 candidates, two
            // distinct gems receive them.
            for (int i = 0; i < listeElement.Count; i++)
            {
                PuzzleGem replacGem = null;
                List<PuzzleGem> availablePool = list.Where(g => { return !replacedPool.Contains(g); }).ToList();
                if (availablePool.Count() > 0)
                    replacGem = availablePool[RandLib.Range(0, availablePool.Count())];
                if (replacGem != null)
                {
                    replacGem.element = listeElement[i];
                    replacGem.gemLv = listeGemLv[i];
                    replacGem.UpdateAppearance();
                    replacedPool.Add(replacGem);
                    if (listStatus[i] != null)
                    {
                        // Cloned again, so the copy held in listStatus itself is never attached.
                        GemStatus tmp = listStatus[i].MyClone();
                        replacGem.AddStatus(tmp);
                    }
                }
            }
            //替换属性完成
        }
    }

    /// <summary>
    /// Empties every element list, nulls the array so the next SetDropGemsList rebuilds, and swaps
    /// in an all-false _isDropGem; when the list is already null, nothing changes.
    /// </summary>
    public void ResetDropGemsList()
    {
        if (_dropGemsList != null)
        {
            for (int i = 1; i < _dropGemsList.Length; ++i)
            {
                if (_dropGemsList[i] != null)
                {
                    _dropGemsList[i].Clear();
                }
            }
            _dropGemsList = null;
            _isDropGem = new bool[48];
        }
    }
    private void EatComboFunc(
        int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem,
        ref float percent, ref float additonalPercentToMagnitude)
    {
        // While the condition is invalid, combos add nothing to the count.
        if (_skillCondition != null && !_skillCondition.IsValid())
        {
            return;
        }

        bool isCountThisTime = false;
        // Before the first drop only _isCountFirstDetect allows counting, and afterwards only
        // _isCountDropCombo does; with the defaults, only combos before the first drop count.
        if (_isDuringFirstDetect)
        {
            if (_isCountFirstDetect)
            {
                isCountThisTime = true;
            }
        }
        else
        {
            if (_isCountDropCombo)
            {
                isCountThisTime = true;
            }
        }

        if (isCountThisTime)
        {
            bool isCount = false;
            // Each counted combo whose element is listed adds exactly one, whatever numEaten is;
            // three matching combos give _dropNum 3.
            for (int i = 0; i < _eraseElement.Length; ++i)
            {
                if (element == _eraseElement[i].Value)
                {
                    isCount = true;
                    break;
                }
            }
            if (isCount)
            {
                _dropNum++;
            }
        }
    }

    private void EventCalledBeforeNewGemMoveDownFunc()
    {
        if (_dropNum == 0 || (_skillCondition != null && !_skillCondition.IsValid()))
        {
            return;
        }
    }

    private void StartDropGemFunc()
    {
        // Ends the first-detect phase even when nothing is to drop, so combos made by falling gems
        // now follow _isCountDropCombo.
        _isDuringFirstDetect = false;
        if (_dropNum == 0)
            return;
        // The rewrite happens inside SetDropGemsList, so only its board changes outlast the reset
        // that follows.
        SetDropGemsList();
        ResetDropGemsList();
        _playerMonsterInstance.UsePassiveSkill();
    }

    private void EndWholeRoundFunc()
    {
        // The count and phase reset only after a round in which the player moved.
        if (Puzzle.protectedData.haveMoved)
        {
            _dropNum = 0;
            _isDuringFirstDetect = true;
            ResetDropGemsList();
        }
    }

    /// <summary>
    /// True for indices 0 up to numOfPuzzleGem minus one.
    /// </summary>
    private bool IsGemIndexValid(int index)
    {
        return index >= 0 && index < Puzzle.numOfPuzzleGem;
    }

    /// <summary>
    /// Swaps only element and level between the two gems; statuses stay where they are, and both
    /// are redrawn.
    /// </summary>
    private void ExchangeDropGemElementAndLv(PuzzleGem puzzleGem1, PuzzleGem puzzleGem2)
    {
        int tmp = puzzleGem1.element;
        int tmp1 = puzzleGem1.gemLv;

        puzzleGem1.element = puzzleGem2.element;
        puzzleGem1.gemLv = puzzleGem2.gemLv;
        puzzleGem2.element = tmp;
        puzzleGem2.gemLv = tmp1;

        puzzleGem1.UpdateAppearance();
        puzzleGem2.UpdateAppearance();
    }
}
