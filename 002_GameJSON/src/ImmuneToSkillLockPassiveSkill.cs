/// <summary>
/// Passive skill: the chosen members (e.g. the skill's own monster) cannot have their active
/// skills locked or blocked by enemy attributes; the lock and block attribute types are lifted
/// from them completely.
/// </summary>
public class ImmuneToSkillLockPassiveSkill : PassiveSkill2
{
	readonly GetPlayersObj _getPlayersObj;
	PlayerMonsterInstance[] _immune;

	public ImmuneToSkillLockPassiveSkill(PlayerMonsterGetType type, int[] values = null)
	{
		_getPlayersObj = new GetPlayersObj(type, values);
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		_getPlayersObj.SetPlayerMonsterInstance(caster);
		_immune = _getPlayersObj.Value;
		if (_immune == null) return;
		for (int i = 0; i < _immune.Length; i++)
		{
			if (_immune[i] == null) continue;
			_immune[i].AddBlockEARateToList(EnemyAttributeType.lockActiveSkill, 1f);
			_immune[i].AddBlockEARateToList(EnemyAttributeType.blockPlayerActiveSKill, 1f);
		}
	}

	public override void DeActivate(PlayerMonsterInstance caster)
	{
		if (_immune == null) return;
		for (int i = 0; i < _immune.Length; i++)
		{
			if (_immune[i] == null) continue;
			_immune[i].RemoveBlockEARateToList(EnemyAttributeType.lockActiveSkill);
			_immune[i].RemoveBlockEARateToList(EnemyAttributeType.blockPlayerActiveSKill);
		}
		_immune = null;
	}
}
