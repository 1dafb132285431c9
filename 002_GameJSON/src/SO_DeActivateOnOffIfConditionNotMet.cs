/*
 * Deactivates the caster's on-off skill at the end of a round when the skill condition fails just
 * before that round ends. BeforeEndWholeRoundFunc checks the condition and, if it fails, hooks
 * EndWholeRoundFunc. That handler deactivates the skill and then unhooks itself, so it runs once.
 */
using System;

public class SO_DeActivateOnOffIfConditionNotMet : SkillOutcome
{
	public SO_DeActivateOnOffIfConditionNotMet()
	{
	}

	protected override void _Activate()
	{
		SkillInstance.beforeEndWholeRoundEvent = (VoidDelegate)Delegate.Combine(SkillInstance.beforeEndWholeRoundEvent, new VoidDelegate(BeforeEndWholeRoundFunc));
	}

	protected override void _DeActivate()
	{
		SkillInstance.beforeEndWholeRoundEvent = (VoidDelegate)Delegate.Remove(SkillInstance.beforeEndWholeRoundEvent, new VoidDelegate(BeforeEndWholeRoundFunc));
	}

	private void BeforeEndWholeRoundFunc()
	{
		if (!_isValidDelegate())
		{
			SkillInstance.endWholeRoundEvent = (VoidDelegate)Delegate.Combine(SkillInstance.endWholeRoundEvent, new VoidDelegate(EndWholeRoundFunc));
		}
	}

	private void EndWholeRoundFunc()
	{
		OnOffActiveSkill.DeActivateThis(_caster);
		// Removing itself makes this a one-shot handler; otherwise it would deactivate the skill
		// again at every later round end.
		SkillInstance.endWholeRoundEvent = (VoidDelegate)Delegate.Remove(SkillInstance.endWholeRoundEvent, new VoidDelegate(EndWholeRoundFunc));
	}
}
