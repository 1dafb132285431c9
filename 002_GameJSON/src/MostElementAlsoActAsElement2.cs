/*
 * Passive skill that tracks the most common gem element on the board and uses it in one of two
 * ways. When that element is outside _actAsElements, it is added to the shared
 * Element1AlsoActAsElementTotal as also acting as each act-as element; when it is one of them,
 * attack is boosted instead. RefreshElement recomputes _element on battle entry, after a round
 * with movement, and optionally after gem-changing skills. StartMoveGemFunc then calls
 * ActivateContent, which withdraws the previous contribution and applies a new one, while
 * PerformPlayerAttackFunc multiplies matching members' aim power by _attackRate. Activate
 * subscribes the handlers, DeActivate removes them, and an icon on the caster shows the tracked
 * element.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MostElementAlsoActAsElement2 : PassiveSkill2
{
    /// <summary>
    /// Most fields are OBDEZA param wrappers reached through the private properties below.
    /// _actAsElements and _elementPriority convert through ArrayLib on every get and set.
    /// </summary>
    private OBDEZA.MIntParam[] _e_actAsElements;
    private OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_elementActing = new OBDEZA.MIntParam();
    /// <summary>
    /// Read only when ActivateContent applies a contribution, so a changing FloatInterface takes
    /// effect from the next application.
    /// </summary>
    private readonly FloatInterface _extraElementPercent;
    private OBDEZA.MIntParam _e_countForActualErased = new OBDEZA.MIntParam();


    private Element1AlsoActAsElementTotal Total;
    private SkillCondition _skillCondition;
    private OBDEZA.MIntParam _e_canRepect = new OBDEZA.MIntParam(0);
    private PlayerMonsterInstance _caster;
    Icon elementIcon;

    /// <summary>
    /// Indexed by _element from 0 to 6, so entry 0 (IconIndex.NONE) is used when no element is
    /// tracked.
    /// </summary>
    private IconIndex[] iconIndexList = {IconIndex.NONE, IconIndex.ICON047, IconIndex.ICON046, IconIndex.ICON048,
		IconIndex.ICON049, IconIndex.ICON050, IconIndex.ICON116 };

    /// <summary>
    /// Indexed by element value, not by position among tied elements; see GetMostAmountOfElement.
    /// </summary>
    private OBDEZA.MIntParam[] _e_elementPriority;
    private OBDEZA.MIntParam _e_refreshAfterSkillChangePuzzleGem = new OBDEZA.MIntParam(0);
    /// <summary>
    /// When true, element 6 joins elements 1–5 as a candidate in GetMostAmountOfElement.
    /// </summary>
    private bool _countHeart;

    /// <summary>
    /// Both constructors store the same settings. This one keeps the FloatInterface as given, while
    /// the other wraps a fixed float in FloatConst. countForActualErased is stored as 1 or 0 and
    /// passed unchanged to every SetValue call.
    /// </summary>
    public MostElementAlsoActAsElement2(int[] actAsElements, FloatInterface extraElementPercent, float attackRate,
        bool canRepect = true, bool countForActualErased = false, SkillCondition skillCondition = null,
        int[] elementPriority = null, bool refreshAfterSkillChangePuzzleGem = false, bool countHeart = false)
    {
        _actAsElements = actAsElements;
        _extraElementPercent = extraElementPercent;
        _attackRate = attackRate;
        _countForActualErased = countForActualErased ? 1 : 0;
        groupId = GroupId.Element1AlsoActAsElement2;
        _canRepect = canRepect;
        _skillCondition = skillCondition;
        _elementPriority = elementPriority;
        _refreshAfterSkillChangePuzzleGem = refreshAfterSkillChangePuzzleGem;
        _countHeart = countHeart;
    }

    public MostElementAlsoActAsElement2(int[] actAsElements, float extraElementPercent, float attackRate,
        bool canRepect = true, bool countForActualErased = false, SkillCondition skillCondition = null,
        int[] elementPriority = null, bool refreshAfterSkillChangePuzzleGem = false, bool countHeart = false)
    {
        _actAsElements = actAsElements;
        _extraElementPercent = new FloatConst(extraElementPercent);
        _attackRate = attackRate;
        _countForActualErased = countForActualErased ? 1 : 0;
        groupId = GroupId.Element1AlsoActAsElement2;
        _canRepect = canRepect;
        _skillCondition = skillCondition;
        _elementPriority = elementPriority;
        _refreshAfterSkillChangePuzzleGem = refreshAfterSkillChangePuzzleGem;
        _countHeart = countHeart;
    }


    /// <summary>
    /// _element is the most common element from the last refresh, or 0 when none is found.
    /// _elementActing is the element whose contribution is currently applied, or 0 when nothing is
    /// applied.
    /// </summary>
    private int _element
    {
        get { return this._e_element.Value; }
        set { this._e_element.Value = value; }
    }

    private int _elementActing
    {
        get { return this._e_elementActing.Value; }
        set { this._e_elementActing.Value = value; }
    }

    private OBDEZA.MFloatParam _e_percentActing = new OBDEZA.MFloatParam();
    private float _percentActing
    {
        get { return this._e_percentActing.Value; }
        set { this._e_percentActing.Value = value; }
    }


    private int[] _actAsElements
    {
        get { return ArrayLib.ToIntArray(this._e_actAsElements); }
        set { ArrayLib.ToMHMIntParamArray(value, ref this._e_actAsElements); }
    }

    private int _countForActualErased
    {
        get { return this._e_countForActualErased.Value; }
        set { this._e_countForActualErased.Value = value; }
    }

    private bool _canRepect
    {
        get { return this._e_canRepect.Value == 0 ? false : true; }
        set { this._e_canRepect.Value = value ? 1 : 0; }
    }

    private int[] _elementPriority
    {
        get { return ArrayLib.ToIntArray(this._e_elementPriority); }
        set { ArrayLib.ToMHMIntParamArray(value, ref this._e_elementPriority); }
    }


    private bool _refreshAfterSkillChangePuzzleGem
    {
        get { return this._e_refreshAfterSkillChangePuzzleGem.Value == 0 ? false : true; }
        set { this._e_refreshAfterSkillChangePuzzleGem.Value = value ? 1 : 0; }
    }

    /// <summary>
    /// Set while a contribution added by ActivateContent is still in the total. ActivateContent
    /// will not add a second contribution while it is set.
    /// </summary>
    private OBDEZA.MIntParam _e_ActAsElementIsActivated = new OBDEZA.MIntParam(0);
    private bool _ActAsElementIsActivated
    {
        get { return this._e_ActAsElementIsActivated.Value == 0 ? false : true; }
        set { this._e_ActAsElementIsActivated.Value = value ? 1 : 0; }
    }

    private OBDEZA.MFloatParam _e_attackRate = new OBDEZA.MFloatParam(0);
    private float _attackRate
    {
        get { return this._e_attackRate.Value; }
        set { this._e_attackRate.Value = value; }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        // Set first because CreateIcon does nothing while _caster is null.
        this._caster = caster;
        // When _canRepect is false, only DelayActivate is started. The icon, the total and every
        // event subscription below happen only on the other branch.
        if (!this._canRepect)
        {
            CoroutineControl.instance.StartCoroutine(this.DelayActivate(caster));
        }
        else
        {
            if (elementIcon == null)
            {			//create an icon to display the element being taken into accounted by the skill
                CreateIcon();
            }
            else if (_element != 0)
            {
                DisplayElementIcon();
            }
            // Clears the applied flag so the next ActivateContent may add a contribution.
            this._ActAsElementIsActivated = false;
            if (Element1AlsoActAsElementTotal.instance == null)
            {
                this.Total = new Element1AlsoActAsElementTotal();
                this.Total.Init();
                this.Total.hadLeader = true;
            }

            // These four handlers drive the skill: refresh on battle entry and at round end,
            // application at move start, and the boost on attack.
            SkillInstance.startMoveGemEvent += this.StartMoveGemFunc;
            SkillInstance.enterBattleZoneEvent += this.EnterBattleZoneFunc;
            SkillInstance.endWholeRoundEvent += this.EndWholeRoundFunc;
            SkillInstance.performPlayerAttackEvent += this.PerformPlayerAttackFunc;

            // Here and in DeActivate the same flag decides, and only the constructors set it, so
            // these three handlers are removed exactly when they were added.
            if (this._refreshAfterSkillChangePuzzleGem)
            {
                SkillInstance.skillChangePuzzleGemEvent += this.SkillChangePuzzleGemFunc;
                SkillInstance.endChangeElementEvent += this.EndChangeElementFunc;
                SkillInstance.endUseChangeElementSkillEvent += this.EndUseChangeElementSkillFunc;
            }
        }
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        // Removes any applied contribution first, while _elementActing and _percentActing still
        // describe it, then unsubscribes and hides the icon.
        this.DeActivateContent();

        SkillInstance.startMoveGemEvent -= this.StartMoveGemFunc;
        SkillInstance.enterBattleZoneEvent -= this.EnterBattleZoneFunc;
        SkillInstance.endWholeRoundEvent -= this.EndWholeRoundFunc;
        SkillInstance.performPlayerAttackEvent -= this.PerformPlayerAttackFunc;

        if (this._refreshAfterSkillChangePuzzleGem)
        {
            SkillInstance.skillChangePuzzleGemEvent -= this.SkillChangePuzzleGemFunc;
            SkillInstance.endChangeElementEvent -= this.EndChangeElementFunc;
            SkillInstance.endUseChangeElementSkillEvent -= this.EndUseChangeElementSkillFunc;
        }

        this.HideElementIcon();
    }


    /// <summary>
    /// Waits one wait0, or two when caster is the last entry of Labyrinth.LevelPlayerMonster, and
    /// then ends.
    /// </summary>
    private IEnumerator DelayActivate(PlayerMonsterInstance caster)
    {
        yield return CoroutineControl.wait0;
        if (caster == Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1])
        {
            yield return CoroutineControl.wait0;
        }
    }

    /// <summary>
    /// Runs at each move start. A failed condition or the group check returns before
    /// DeActivateContent, so a contribution from an earlier move is left as it was.
    /// </summary>
    private void ActivateContent()
    {
        if (this._skillCondition != null)
        {
            this._skillCondition.Activate(_caster);
            if (!this._skillCondition.IsValid()) return;
        }
        if (this.AlreadyHaveThisGroupID(true) && !this._canRepect) return;

        //deActivate current skill content
        this.DeActivateContent();

        // A contribution is added only when an element is tracked, none is already applied, and
        // the tracked element is not itself an act-as element. In that last case
        // PerformPlayerAttackFunc gives the boost instead.
        if (this._element != 0 && (!this._ActAsElementIsActivated) &&
            (!this._actAsElements.Contains(this._element)))
        {
            if (Element1AlsoActAsElementTotal.instance == null)
            {
                this.Total = new Element1AlsoActAsElementTotal();
                this.Total.Init();
                this.Total.hadLeader = true;
            }

            // The applied colour and percent are kept apart from _element and _extraElementPercent
            // because a refresh may change either before DeActivateContent runs, and the removal
            // must undo exactly what was added.
            this._elementActing = this._element;
            this._percentActing = this._extraElementPercent.Value;
            this._ActAsElementIsActivated = true;
            // One SetValue call per act-as element. For example, _element 2, act-as {1,3} and
            // percent 0.5 give SetValue(2,1,0.5,n) and SetValue(2,3,0.5,n).
            for (int i = 0; i < this._actAsElements.Length; i++)
            {
                Element1AlsoActAsElementTotal.instance.SetValue(this._elementActing, this._actAsElements[i],
                    this._percentActing, this._countForActualErased);
            }
        }
    }

    /// <summary>
    /// Does nothing unless a contribution is applied. It clears _elementActing afterwards, so a
    /// second call has no effect.
    /// </summary>
    public void DeActivateContent()
    {
        if (this._elementActing != 0 && this._ActAsElementIsActivated)
        {
            // Repeats the total set-up used in Activate and ActivateContent when
            // Element1AlsoActAsElementTotal.instance is null.
            if (Element1AlsoActAsElementTotal.instance == null)
            {
                this.Total = new Element1AlsoActAsElementTotal();
                this.Total.Init();
                this.Total.hadLeader = true;
            }

            this._ActAsElementIsActivated = false;
            for (int i = 0; i < this._actAsElements.Length; i++)
            {
                // Same call as in ActivateContent with the kept percent negated, so an activate
                // followed by a deactivate leaves the total unchanged.
                Element1AlsoActAsElementTotal.instance.SetValue(this._elementActing, this._actAsElements[i],
                    -this._percentActing, this._countForActualErased);
            }
            this._elementActing = 0;
        }
    }


    /// <summary>
    /// Counts elements over the board indices from Puzzle.GetPuzzleGemIndex into slots 0–6,
    /// ignoring slot 0. It returns the most common of elements 1–5 (1–6 with _countHeart), or 0
    /// when none of them is present.
    /// </summary>
    private int GetMostAmountOfElement()
    {
        int[] elements = new int[7] { 0, 0, 0, 0, 0, 0, 0 };
        int[] puzzleGemIndexes = Puzzle.GetPuzzleGemIndex();
        for (int i = 0; i < puzzleGemIndexes.Length; i++)
        {
            elements[Puzzle.instance.puzzleGems[puzzleGemIndexes[i]].element]++;
        }

        int mostAmount = 0;
        int numElement = this._countHeart ? 6 : 5;
        for (int i = 1; i <= numElement; i++)
        {
            if (elements[i] > mostAmount)
            {
                mostAmount = elements[i];
            }
        }

        if (mostAmount > 0)
        {
            List<int> mostAmountElements = new List<int>();
            for (int i = 1; i <= numElement; i++)
            {
                if (elements[i] == mostAmount)
                {
                    mostAmountElements.Add(i);
                }
            }
            // Ties are broken at random when no priority is given; otherwise the tied element with
            // the highest _elementPriority value wins, the earliest one on equal priority. For
            // example, counts 1:6, 2:6, 4:3 with priority {0,1,3,…} give candidates 1 and 2 and
            // return 2.
            if (mostAmountElements.Count > 0)
            {
                if (this._elementPriority == null || this._elementPriority.Length == 0)
                {
                    return mostAmountElements[RandLib.Range(0, mostAmountElements.Count, 7)];
                }
                else
                {
                    // mostAmount is reused as the best priority so far. Only priorities above 0
                    // can be chosen, so if every tied element has priority 0 or less the method
                    // falls through and returns 0.
                    mostAmount = 0;
                    int selection = -1;
                    for (int i = 0; i < mostAmountElements.Count; i++)
                    {
                        if (this._elementPriority[mostAmountElements[i]] > mostAmount)
                        {
                            mostAmount = this._elementPriority[mostAmountElements[i]];
                            selection = mostAmountElements[i];
                        }
                    }

                    if (selection != -1)
                    {
                        return selection;
                    }
                }
            }
        }

        return 0;
    }


    #region Event

    /// <summary>
    /// Acts only when the tracked element is an act-as element. Each member whose element is an
    /// act-as element and whose mAimPower exceeds 0.1 has it multiplied by _attackRate, e.g. 1000 ×
    /// 1.5 gives 1500, and JumpDigital is called for that member.
    /// </summary>
    private void PerformPlayerAttackFunc()
    {
        if (this._actAsElements.Contains(this._element))
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                if (this._actAsElements.Contains(Labyrinth.LevelPlayerMonster[i].mData.mElement) &&
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower *
                        this._attackRate;
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                }
            }


        }
    }

    /// <summary>
    /// The three change handlers ignore their arguments and only recompute the tracked element.
    /// </summary>
    private void SkillChangePuzzleGemFunc(OBDEZA.MIntArray puzzleGemIndex)
    {
        this.RefreshElement();
    }


    public void EndUseChangeElementSkillFunc(ActiveSkill activeSkill, PlayerMonsterInstance caster)
    {
        this.RefreshElement();
    }

    public void EndChangeElementFunc(int type)
    {
        this.RefreshElement();
    }


    /// <summary>
    /// The contribution is applied only here, so an element found by a refresh during a round takes
    /// effect at the next gem move.
    /// </summary>
    public void StartMoveGemFunc()
    {
        this.ActivateContent();
    }

    /// <summary>
    /// Updates the tracked element, the icon and the face hint, but not the total; that waits for
    /// ActivateContent.
    /// </summary>
    public void RefreshElement()
    {
        this._element = GetMostAmountOfElement();
        this.DisplayElementIcon();
        this.DisplayPlayerFaceHint();
    }



    private void EnterBattleZoneFunc()
    {
        RefreshElement();
    }

    /// <summary>
    /// Skips the recompute after a round with no gem move.
    /// </summary>
    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
            RefreshElement();
    }
    #endregion Event


    #region Icon

    //positions the skills icons
    void CreateIcon()
    {
        if (elementIcon == null && _caster != null)
        {
            // Created hidden at half scale; DisplayElementIcon makes it visible.
            elementIcon = Icon.Create(_caster.myT, iconIndexList[_element], IconAnchor.MiddleCenter);
            elementIcon.SetVisibility(false);
            elementIcon.SetScale(.5f);
            elementIcon.SetPosition(128, 128, -1f);
        }
    }

    /// <summary>
    /// With _element 0 and an existing icon, the icon is switched to IconIndex.NONE and still made
    /// visible.
    /// </summary>
    void DisplayElementIcon()
    {
        if (this._element != 0 && elementIcon == null)
        {
            this.CreateIcon();
        }

        if (elementIcon != null)
        {
            elementIcon.SetIcon(iconIndexList[_element]);
            elementIcon.SetVisibility(true);
        }
    }


    /// <summary>
    /// Shows the hint under the same test PerformPlayerAttackFunc uses for the boost.
    /// </summary>
    void DisplayPlayerFaceHint()
    {
        if (_actAsElements.Contains(_element))
        {
            SkillInstance.DisplayPlayerFaceHint(this._caster);
        }
        else
        {
            SkillInstance.UnDisplayPlayerFaceHint(this._caster);
        }
    }

    void HideElementIcon()
    {
        if (elementIcon != null)
        {
            elementIcon.SetVisibility(false);
        }
    }
    #endregion Icon


    /// <summary>
    /// Refreshes only when an element is already tracked and every slot from 0 to
    /// Puzzle.numOfPuzzleGem - 1 holds a gem. A single null slot ends the method without a refresh.
    /// </summary>
    public void ReInitSkill(PlayerMonsterInstance caster)
    {
        if (_element != 0)
        {
            for (int j = 0; j < Puzzle.numOfPuzzleGem; j++)
            {
                if (Puzzle.instance.puzzleGems[j] == null)
                    return;
            }
            this.RefreshElement();
        }
    }


    /// <summary>
    /// Writes exactly one int and advances the counter, so Load must read the same slot in the same
    /// order.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = this._element;
    }

    /// <summary>
    /// Restores only _element with its icon and hint; nothing is added to the total here.
    /// </summary>
    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        this._element = saveArray[saveArrayCounter++];
        this.DisplayElementIcon();
        this.DisplayPlayerFaceHint();
    }
}
