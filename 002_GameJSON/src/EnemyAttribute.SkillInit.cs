using System;
using System.Collections.Generic;

/// <summary>
/// Building an enemy attribute from its id (an enemy's characteristic, a wave's waveSkillId, a
/// saved id). Ids with a builder registered by RegisterSkill get that builder's fresh attribute;
/// every other id goes to the wave-skill table (SkillInit_WaveSkill), which gives an
/// EmptyEnemyAttribute for ids it has no case for. So SkillInit never answers null: Labyrinth
/// calls it with waveSkillId 0 and uses the result without a check.
/// </summary>
public abstract partial class EnemyAttribute
{
	static readonly Dictionary<int, Func<EnemyAttribute>> skillBuilders = new Dictionary<int, Func<EnemyAttribute>>();

	public static EnemyAttribute SkillInit(int id)
	{
		Func<EnemyAttribute> builder;
		if (skillBuilders.TryGetValue(id, out builder) && builder != null)
		{
			EnemyAttribute built = builder();
			if (built != null)
			{
				return built;
			}
		}
		return SkillInit_WaveSkill(id);
	}
}
