using System.Collections.Generic;

/// <summary>
/// Keeps the battle-event handlers one owner (a floor, a tutorial) hooks on SkillInstance's
/// events, so they can all be hooked again at once (ReAddAll) after the battle's events were
/// cleared, e.g. after monsters merge.
/// </summary>
public class SkillInstanceEventHandler
{
	readonly List<VoidDelegate> enterBattleZoneHandlers = new List<VoidDelegate>();
	readonly List<VoidDelegateRefBool> victoryHandlers = new List<VoidDelegateRefBool>();
	readonly List<VoidDelegateEI> dieHandlers = new List<VoidDelegateEI>();

	public SkillInstanceEventHandler()
	{
	}

	public void AddEnterBattleZoneEvent(VoidDelegate handler)
	{
		enterBattleZoneHandlers.Add(handler);
		SkillInstance.enterBattleZoneEvent += handler;
	}

	public void RemoveEnterBattleZoneEvent(VoidDelegate handler)
	{
		enterBattleZoneHandlers.Remove(handler);
		SkillInstance.enterBattleZoneEvent -= handler;
	}

	public void AddVictoryEvent(VoidDelegateRefBool handler)
	{
		victoryHandlers.Add(handler);
		SkillInstance.victoryEvent += handler;
	}

	public void AddDieEvent(VoidDelegateEI handler)
	{
		dieHandlers.Add(handler);
		SkillInstance.dieEvent += handler;
	}

	/// <summary>Hooks every kept handler again, once each.</summary>
	public void ReAddAll()
	{
		RemoveAll();
		foreach (VoidDelegate handler in enterBattleZoneHandlers)
		{
			SkillInstance.enterBattleZoneEvent += handler;
		}
		foreach (VoidDelegateRefBool handler in victoryHandlers)
		{
			SkillInstance.victoryEvent += handler;
		}
		foreach (VoidDelegateEI handler in dieHandlers)
		{
			SkillInstance.dieEvent += handler;
		}
	}

	/// <summary>Unhooks every kept handler (they stay kept for ReAddAll).</summary>
	public void RemoveAll()
	{
		foreach (VoidDelegate handler in enterBattleZoneHandlers)
		{
			SkillInstance.enterBattleZoneEvent -= handler;
		}
		foreach (VoidDelegateRefBool handler in victoryHandlers)
		{
			SkillInstance.victoryEvent -= handler;
		}
		foreach (VoidDelegateEI handler in dieHandlers)
		{
			SkillInstance.dieEvent -= handler;
		}
	}
}
