/// <summary>
/// Base for skills holding several child active skills: it forwards area setup to each child that
/// is a PartialPuzzleAreaActiveSkill, and saves or loads every child in array order.
/// </summary>
public abstract class MultiActiveSkillParent : PartialPuzzleAreaActiveSkill
{
	public ActiveSkill[] _activeSkillArray;

	public override void SetUp(int startX, int startY, int width, int height)
	{
		int i = 0;
		while (true)
		{
			if (i < _activeSkillArray.Length)
			{
				PartialPuzzleAreaActiveSkill partialPuzzleAreaActiveSkill = _activeSkillArray[i] as PartialPuzzleAreaActiveSkill;
				if (partialPuzzleAreaActiveSkill != null)
				{
					partialPuzzleAreaActiveSkill.SetUp(startX, startY, width, height);
				}
				i++;
				continue;
			}
			break;
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		int i = 0;
		while (true)
		{
			if (i < _activeSkillArray.Length)
			{
				_activeSkillArray[i].Save(saveArray, ref saveArrayCounter);
				i++;
				continue;
			}
			break;
		}
	}

	/// <summary>
	/// This must read the children in the same order Save wrote them, since both advance the shared
	/// saveArrayCounter.
	/// </summary>
	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		int i = 0;
		while (true)
		{
			if (i < _activeSkillArray.Length)
			{
				_activeSkillArray[i].Load(saveArray, ref saveArrayCounter);
				i++;
				continue;
			}
			break;
		}
	}
}
