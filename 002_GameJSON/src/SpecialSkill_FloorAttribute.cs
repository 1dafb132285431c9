using System;

/// <summary>
/// Floor rule of the special-skill floors: every roundsPerSkill whole rounds (that the player
/// moved in) one of the floor's special skills is drawn at random and used by the leader;
/// skillRandomedEvent tells listeners (multiplayer sync) which one. The skill icon can be hidden
/// while other panels cover it (DisableIcon / EnableIcon).
/// </summary>
public class SpecialSkill_FloorAttribute : FloorAttribute
{
	public static SpecialSkill_FloorAttribute instance;
	public static event Action<int> skillRandomedEvent;

	readonly int[] _skillIds;
	readonly int _roundsPerSkill;
	int _roundCounter;
	public bool iconEnabled = true;

	public SpecialSkill_FloorAttribute() : this(new int[0], 3)
	{
	}

	public SpecialSkill_FloorAttribute(int[] skillIds, int roundsPerSkill)
	{
		_skillIds = skillIds ?? new int[0];
		_roundsPerSkill = roundsPerSkill < 1 ? 1 : roundsPerSkill;
	}

	public override void Activate()
	{
		instance = this;
		_roundCounter = 0;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
	}

	public override void ActivateFromRestore(int[] saveArray, ref int saveArrayCounter)
	{
		Activate();
		_roundCounter = saveArray[saveArrayCounter++];
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = _roundCounter;
	}

	public void DisableIcon()
	{
		iconEnabled = false;
	}

	public void EnableIcon()
	{
		iconEnabled = true;
	}

	void EndWholeRoundFunc()
	{
		if (!Puzzle.protectedData.haveMoved) return;
		_roundCounter++;
		if (_roundCounter < _roundsPerSkill) return;
		_roundCounter = 0;
		if (_skillIds.Length == 0) return;
		int index = RandLib.Range(0, _skillIds.Length, RandLib.misc);
		Action<int> handler = skillRandomedEvent;
		if (handler != null) handler(index);
		PlayerMonsterInstance leader = Labyrinth.playerLeader;
		ActiveSkill skill = ActiveSkill.SkillInit(_skillIds[index]);
		if (skill == null || leader == null) return;
		skill.SetDefaultPlayerMonsterInstance(leader);
		if (skill.CheckCanUse())
		{
			skill.Activate(leader);
		}
	}
}
