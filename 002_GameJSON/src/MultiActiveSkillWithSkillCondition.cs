/*
 * Implements a composite active skill that wraps several child ActiveSkills plus SkillConditions
 * and forwards checks, activation, lookups, runtime info and saving to the children in array
 * order. The two MBoolParam flags and the optional per-child mask decide whether the composite is
 * usable: all masked children must pass, or any one must. Activate records the caster, and
 * ActivateSkillCondition later uses it to trigger the conditions, so Activate must run first or
 * the conditions receive a null caster.
 */
using UnityEngine;

public class MultiActiveSkillWithSkillCondition : MultiActiveSkillParent
{
    private OBDEZA.MBoolParam _e_requireAllCanUseToActivate = new OBDEZA.MBoolParam(false); //如果有東西啟動不了就都放不到
    private OBDEZA.MBoolParam _e_seperateCanUse = new OBDEZA.MBoolParam(false); //檢查是否能發動，無法發動則不會執行
    /// <summary>
    /// When set, it is indexed in step with _activeSkillArray, so it needs at least as many entries
    /// as there are children.
    /// </summary>
    private OBDEZA.MArray<OBDEZA.MBoolParam> _onlyCheckThisCanUse = null; //檢查該技能是否可發動的矩陣

    private SkillCondition[] _skillCondition;
    private PlayerMonsterInstance _caster;

    public MultiActiveSkillWithSkillCondition(SkillCondition[] skillCondition, ActiveSkill[] activeSkillArray, bool requireAllCanUseToActivate = false, bool[] onlyCheckThisCanUse = null, bool seperateCanUse = false, bool showInfo = false, int infoType = -1)
    {
        _skillCondition = skillCondition;
        _activeSkillArray = activeSkillArray;
        _requireAllCanUseToActivate = requireAllCanUseToActivate;
        // The bool array is copied element by element into wrapped params; a null array leaves the
        // mask off, so every child is checked.
        if (onlyCheckThisCanUse != null)
        {
            _onlyCheckThisCanUse = new OBDEZA.MArray<OBDEZA.MBoolParam>(onlyCheckThisCanUse.Length);
            for (int i = 0; i < onlyCheckThisCanUse.Length; i++)
            {
                _onlyCheckThisCanUse.AddObject(new OBDEZA.MBoolParam(onlyCheckThisCanUse[i]));
            }
        }
        else
            _onlyCheckThisCanUse = null;

        _seperateCanUse = seperateCanUse;

        // Runtime info is set only when both showInfo is true and infoType is not the -1 default.
        if (showInfo && infoType != -1)
            SetRuntimeInfoType((SkillInstance.RuntimeInfoType)infoType);

        // The composite becomes unblockable if any one child is; the loop stops at the first such
        // child.
        foreach (var item in activeSkillArray)
        {
            if (item.cannotBeBlocked == true)
            {
                cannotBeBlocked = true;
                break;
            }
        }
    }

    //========================

    private bool _requireAllCanUseToActivate
    {
        get { return _e_requireAllCanUseToActivate.Value; }
        set { _e_requireAllCanUseToActivate.Value = value; }
    }

    private bool _seperateCanUse
    {
        get { return _e_seperateCanUse.Value; }
        set { _e_seperateCanUse.Value = value; }
    }

    //========================

    public override bool CheckCanUse()
    {
        if (_requireAllCanUseToActivate)//全部必須發動才能發動
        {
            for (int i = 0; i < _activeSkillArray.Length; i++)
            {
                if (_onlyCheckThisCanUse == null || _onlyCheckThisCanUse[i].Value == true)
                {
                    if (!_activeSkillArray[i].CheckCanUse())
                        return false;
                }
            }
            // With no checked children, require-all mode reports usable.
            return true;
        }
        else //只要其中一個可發動，就可發動
        {
            for (int i = 0; i < _activeSkillArray.Length; i++)
            {
                if (_onlyCheckThisCanUse == null || _onlyCheckThisCanUse[i].Value == true)
                {
                    if (_activeSkillArray[i].CheckCanUse())
                        return true;
                }
            }
            // With no checked children, any-one mode reports unusable.
            return false;
        }
    }

    //========================

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        _caster = playerMonsterInstance;
        for (int i = 0; i < _activeSkillArray.Length; i++)
        {
            // In separate mode each child re-checks itself, so a failing child is skipped while
            // the rest still fire; otherwise all children activate even if some cannot be used.
            if (_seperateCanUse)
            {
                if (_activeSkillArray[i].CheckCanUse())
                    _activeSkillArray[i].Activate(playerMonsterInstance);
            }
            else
                _activeSkillArray[i].Activate(playerMonsterInstance);
        }
    }

    /// <summary>
    /// Separate from Activate so conditions can be triggered at a later point; null entries and a
    /// null or empty array are skipped.
    /// </summary>
    public void ActivateSkillCondition()
    {
        if (_skillCondition != null && _skillCondition.Length > 0)
        {
            for (int i = 0; i < _skillCondition.Length; i++)
            {
                if (_skillCondition[i] != null)
                {
                    _skillCondition[i].Activate(_caster);
                }
            }
        }
    }


    //========================

    public override T GetSkillAs<T>()
    {
        T gettedSkill = default(T);
        if (_activeSkillArray != null)
        {
            for (int i = 0; i < _activeSkillArray.Length; i++)
            {
                if (_activeSkillArray[i] != null && (_activeSkillArray[i] is T))
                {
                    gettedSkill = (T)(object)_activeSkillArray[i];
                    break;
                }
            }
        }

        return gettedSkill;
    }

    public override bool HaveType<T>()
    {
        if (_activeSkillArray != null)
        {
            for (int i = 0; i < _activeSkillArray.Length; i++)
            {
                if (_activeSkillArray[i] != null && (_activeSkillArray[i] is T))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Pushes this composite's default monster instance down to each non-null child.
    /// </summary>
    protected override void SetDefaultPMIEndCallback()
    {
        if (_activeSkillArray != null)
        {
            for (int i = 0; i < _activeSkillArray.Length; i++)
            {
                if (_activeSkillArray[i] != null)
                {
                    _activeSkillArray[i].SetDefaultPlayerMonsterInstance(_defaultPlayerMonsterInstance);
                }
            }
        }
    }

    //========================

    public override string GetRuntimeInfo()
    {
        if (_activeSkillArray != null)
        {
            for (int i = 0; i < _activeSkillArray.Length; i++)
            {
                if (_activeSkillArray[i] != null && _activeSkillArray[i].GetRuntimeInfo() != string.Empty)
                {
                    return _activeSkillArray[i].GetRuntimeInfo();
                }
            }
        }
        return string.Empty;
    }

    //========================

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        for (int i = 0; i < _activeSkillArray.Length; i++)
        {
            _activeSkillArray[i].Save(saveArray, ref saveArrayCounter);
        }
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        for (int i = 0; i < _activeSkillArray.Length; i++)
        {
            _activeSkillArray[i].Load(saveArray, ref saveArrayCounter);
        }
    }
}
