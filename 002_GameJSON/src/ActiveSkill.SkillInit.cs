using System;
using System.Collections.Generic;

/// <summary>
/// Building an active skill from its id. The id to skill table is filled with RegisterSkill
/// (one builder per id); SkillInit calls the builder, so every call gives a fresh, not yet
/// activated skill. An id nobody registered gives null.
/// </summary>
public abstract partial class ActiveSkill
{
	static readonly Dictionary<int, Func<ActiveSkill>> skillBuilders = new Dictionary<int, Func<ActiveSkill>>();

	public static ActiveSkill SkillInit(int id)
	{
		Func<ActiveSkill> builder;
		if (!skillBuilders.TryGetValue(id, out builder) || builder == null)
		{
			return null;
		}
		return builder();
	}
}
