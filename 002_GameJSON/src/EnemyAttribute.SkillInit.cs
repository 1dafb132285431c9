/// <summary>
/// Building an enemy attribute from its id (an enemy's characteristic, a wave's waveSkillId, a
/// saved id). The ids are the wave-skill table's (SkillInit_WaveSkill, 10001 on), which gives an
/// EmptyEnemyAttribute for ids it has no case for, so SkillInit never answers null: Labyrinth
/// calls it with waveSkillId 0 and uses the result without a check. 985 is PlayerBecomeChaoticEA's
/// own id (it plays its full effect for 985).
/// </summary>
public abstract partial class EnemyAttribute
{
	public static EnemyAttribute SkillInit(int id)
	{
		if (id == 985)
		{
			return new PlayerBecomeChaoticEA(id);
		}
		return SkillInit_WaveSkill(id);
	}
}
