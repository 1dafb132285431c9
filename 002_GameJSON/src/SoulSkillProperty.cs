/// <summary>
/// One soul skill's values, kept by SoulSkillPropertyController under its index. Nothing settles
/// isAwakenSkill and awakenBonus (no reader).
/// </summary>
public partial class SoulSkillProperty
{
	public int index;

	SoulSkillType _type;
	int _damage;
	int _time;
	int _value1;
	int _value2;
	int _floorId;

	public SoulSkillProperty(int index, SoulSkillType type, int damage, int time, int value1, int value2, int isAwakenSkill, float awakenBonus, int floorId)
	{
		this.index = index;
		_type = type;
		_damage = damage;
		_time = time;
		_value1 = value1;
		_value2 = value2;
		_floorId = floorId;
	}
}
