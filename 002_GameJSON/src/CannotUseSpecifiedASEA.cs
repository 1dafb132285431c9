/*
 * Blocks a set of active-skill ids while this enemy attribute is active, by adding them to the
 * shared Labyrinth._blockedASIds list and removing them again on deactivation. A null or empty id
 * array does nothing, and no icon is shown.
 */
using UnityEngine;



public class CannotUseSpecifiedASEA : NewEnemyAttribute
{
    #region private
    private readonly int _id;    
    private readonly int[] _activeSkillIds;
    #endregion

    #region Override Virtual
    public CannotUseSpecifiedASEA(int id, int[] activeSkillIds)
    {
        _id = id;
        _activeSkillIds = activeSkillIds;
    }    
    protected override void _Activate()
    {
        if (_activeSkillIds == null || _activeSkillIds.Length == 0) { return; }
        _enemyInstance.DisplayBossIcon(IconIndex.ICON030);
        for (int i = 0; i < _activeSkillIds.Length; i++)
        {
            Labyrinth._blockedASIds.Add(_activeSkillIds[i]);
        }
    }
    protected override void _DeActivate()
    {
        if (_activeSkillIds == null || _activeSkillIds.Length == 0) { return; }
        for (int i = 0; i < _activeSkillIds.Length; i++)
        {
            // Only one occurrence is removed per id, so an id that two attributes block stays
            // blocked until both have deactivated.
            int index = Labyrinth._blockedASIds.IndexOf(_activeSkillIds[i]);
            if (index != -1) { Labyrinth._blockedASIds.RemoveAt(index); }
        }
    }
    #endregion
}
