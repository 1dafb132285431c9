/// <summary>
/// Team skill: enemies cannot use attributes of the given type (e.g. poison) while it is active.
/// </summary>
public class BlockEnemeyAttributePS : PartySkill
{
	readonly EnemyAttributeType _type;
	readonly int _blockRate;
	bool _blocked;

	public BlockEnemeyAttributePS(EnemyAttributeType type, int blockRate = -1)
	{
		_type = type;
		_blockRate = blockRate;
	}

	protected override void _Activate()
	{
		if (_blocked) return;
		EnemyAttribute.AddBlockEnemeyAttributeType(_type, _blockRate);
		_blocked = true;
	}

	public override void DeActivate()
	{
		if (!_blocked) return;
		EnemyAttribute.RemoveBlockEnemeyAttributeType(_type, _blockRate);
		_blocked = false;
	}
}
