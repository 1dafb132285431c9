/// <summary>
/// Building an active skill from its id (a card's normal skill, a saved status's id): every call
/// gives a fresh, not yet activated skill; an id without a case gives null. The tree holds no id
/// table for active skills, so the ids are the data set's (stubs/GameServer normalSkills), each
/// built as its class's name and signature say.
/// Ids the first commit names with a class get no case, as the tree gives no arguments for them:
/// 825 (TwoPhaseAS, phase 1 SO_ReadMonsterAttackThisTurn; phase 2 and turns unsaid), 1862
/// (TwoPhaseASFor1862, phase 2 an SO_IncreaseAbility; phase 1 unsaid), 1889 (TwoPhaseASFor1889),
/// 1881 (FreezeEnemyAndChangeElement; turns and element unsaid), 948 (AddExtraFullAttackByTotalAttackAS,
/// effect type 0; rate and element unsaid).
/// </summary>
public abstract partial class ActiveSkill
{
	public static ActiveSkill SkillInit(int id)
	{
		switch (id)
		{
		// Turns up to 6 heart gems (element 6) into fire gems (element 2).
		case 1:
			return new ChangeAmountElementGemSkill(new int[] { 6 }, 2, 6);
		// Hits every enemy for 5 times the caster's attack, of the caster's element.
		case 5:
			return new AreaDamageSkill(5f);
		// Turns the gems of the element most on the board into earth gems (element 3).
		case 9:
			return new ChangeMostElementGemSkill(3);
		}
		return null;
	}
}
