/// <summary>
/// A leader skill made of several leader skills: each call (activate, deactivate, save, load,
/// re-init) goes to every sub-skill in array order.
/// </summary>
public class MultiPassiveSkill : PassiveSkill2
{
	public PassiveSkill2[] _passiveSkillArray;

	public MultiPassiveSkill(PassiveSkill2[] passiveSkillArray)
	{
		_passiveSkillArray = passiveSkillArray ?? new PassiveSkill2[0];
	}

	/// <summary>The first sub-skill of type T, or default when none is.</summary>
	public T GetSkillAs<T>()
	{
		for (int i = 0; i < _passiveSkillArray.Length; i++)
		{
			if (_passiveSkillArray[i] is T)
			{
				return (T)(object)_passiveSkillArray[i];
			}
		}
		return default(T);
	}

	public override void Activate(PlayerMonsterInstance caster)
	{
		for (int i = 0; i < _passiveSkillArray.Length; i++)
		{
			if (_passiveSkillArray[i] != null)
			{
				_passiveSkillArray[i].Activate(caster);
			}
		}
	}

	public override void DeActivate(PlayerMonsterInstance caster)
	{
		for (int i = 0; i < _passiveSkillArray.Length; i++)
		{
			if (_passiveSkillArray[i] != null)
			{
				_passiveSkillArray[i].DeActivate(caster);
			}
		}
	}

	/// <summary>Sub-skills write in array order; Load reads them back in the same order.</summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		for (int i = 0; i < _passiveSkillArray.Length; i++)
		{
			if (_passiveSkillArray[i] != null)
			{
				_passiveSkillArray[i].Save(saveArray, ref saveArrayCounter);
			}
		}
	}

	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		for (int i = 0; i < _passiveSkillArray.Length; i++)
		{
			if (_passiveSkillArray[i] != null)
			{
				_passiveSkillArray[i].Load(saveArray, ref saveArrayCounter);
			}
		}
	}

	public override void ReInit()
	{
		base.ReInit();
		for (int i = 0; i < _passiveSkillArray.Length; i++)
		{
			if (_passiveSkillArray[i] != null)
			{
				_passiveSkillArray[i].ReInit();
			}
		}
	}
}
