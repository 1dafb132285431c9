/*
 * Default, mostly empty lifecycle hooks for enemy attributes: deactivation clears the activated
 * flag that GetIsActivated reports, freezing is unsupported, and saving writes one zero slot.
 */
using UnityEngine;
public abstract partial class EnemyAttribute
{
    public virtual void DeActivate(ref bool skipEnd)
    {
        activated = false;
    }
    public virtual void ForceDeActivate()
    {
    }
    public virtual void ActivateForOther()
    {
    }
    public virtual void FreezeSkillActivate(PlayerMonsterInstance[] specificMonsters = null)
    {
    }
    public virtual bool CanFreezeSkill()
    {
        return false;
    }
    public virtual void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Post-incrementing the shared counter moves the next writer past this slot, so later
        // entries don't overwrite it.
        saveArray[saveArrayCounter++] = 0;
    }
    public virtual void Load(int[] saveArray)
    {
    }
    public bool GetIsActivated()
    {
        return activated;
    }
}
