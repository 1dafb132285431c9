/*
 * Clears statuses and may then hit every enemy for damage scaled by how many statuses there were.
 * CheckCanUse stores that count in _count and allows use only when it is above zero. Activate
 * recounts, clears player, on/off skill and enemy statuses, and deals _baseDamage times _count.
 */
using UnityEngine;

public class ClearStatusToAttack :ActiveSkill
{
    private bool isCalled;
    private readonly bool _isConsiderDefence;
    private OBDEZA.MFloatParam _e_baseDamage = new OBDEZA.MFloatParam();
	private float _baseDamage {get { return _e_baseDamage.Value; } set { _e_baseDamage.Value = value; }}
	private OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
	private int _element {get { return _e_element.Value; } set { _e_element.Value = value; }}
	private OBDEZA.MIntParam _e_count = new OBDEZA.MIntParam();
	private int _count {get { return _e_count.Value; } set { _e_count.Value = value; }}
    public ClearStatusToAttack(float baseDamage, int element, bool isConsiderDefence = true)
    {
        _baseDamage = baseDamage;
        _element = element;
        _isConsiderDefence = isConsiderDefence;
    }
	
	public override bool CheckCanUse()
	{
		_count = SkillInstance.GetNumberOfStatus();
		if(_count > 0)
		{
			return true;
		}
		return false;
	}
	
	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		// The recount runs before any of the clearing calls below, so _count reflects the state
		// from before clearing.
		CheckCanUse();//@Old@ for some reason we need to recalculate _count.
        isCalled = true;
        Labyrinth.DeActivateAllStatus(false);

        OnOffActiveSkill.DeActivateAll();

        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
        {
            Labyrinth.BattleZoneEnemy[i].DeActivateAllStatusWithIcon();
        }
        if (_baseDamage > 0)
        {
            SkillInstance.skillEffect.largeEffect(_element, _element);
            // For example, _baseDamage 100 with 3 counted statuses deals 300 of _element to each
            // enemy. With _baseDamage of 0 or less, only the clearing happens.
            SkillInstance.lab.DamageAllEnemy(_baseDamage*_count, _element, playerMonster, _isConsiderDefence);
        }
        RestoreGameplay.SaveGame();
	}

    /// <summary>
    /// Returns isCalled, which Activate sets to true and nothing here resets.
    /// </summary>
    public bool getIsCalled()
    {
        if (!isCalled)
            return false;
        return true;
    }
}
