/*
 * Abstract base for active skills. Subclasses must supply Activate, while the other virtual hooks
 * default to doing nothing, to checks that return true, or to a null or empty description.
 */
using UnityEngine;

public abstract partial class ActiveSkill : SkillInstance {
    public bool isLotterySkill;
    public NormalSkill normalSkill;
    public bool isCombineSkill;
    public bool isAttackSkill;
    public bool cannotBeBlocked;
    public int activeSkillType;
    public PlayerMonsterInstance _defaultPlayerMonsterInstance;
    public PlayerMonsterInstance[] _activeSkillCasters;
    public int extraSkillIcon = 131104;
    protected static int i;

    protected ActiveSkill() {
    }

    public abstract void Activate(PlayerMonsterInstance playerMonster);

    public virtual void ResetSkill() {
    }

    public virtual string[] GetOverrideDescNum() {
        return null;
    }

    public virtual string GetOverrideDesc() {
        return string.Empty;
    }

    public bool isMPSkill {
        get {
            // Reads through normalSkill, so it throws if normalSkill was never assigned.
            return normalSkill.skillType == NormalSkill.SkillType.MP;
        }
    }

    /// <summary>
    /// The counter is passed by ref so an override can move it past the values it writes, and the
    /// next writer continues from there.
    /// </summary>
    public virtual void Save(int[] saveArray, ref int saveArrayCounter) {

    }

    public virtual void Load(int[] saveArray, ref int saveArrayCounter) {

    }

    /// <summary>
    /// Keeps the caller's array reference itself, not a copy.
    /// </summary>
    public void SetActiveSkillCasters(PlayerMonsterInstance[] casters) {
        this._activeSkillCasters = casters;
    }

    public virtual bool CheckCanUse() {
        return true;
    }

    public virtual bool IsSkillConditionValid() {
        return true;
    }
}
