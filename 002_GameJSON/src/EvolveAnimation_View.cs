/*
 * Plays the evolution animation for the pending evolve card once the view has finished entering.
 * Afterwards it clears the evolve and supreme-evolve selections, restarts the main theme and
 * switches to the inventory list.
 */
using TOS;

public class EvolveAnimation_View : View
{
	public override float OnEnter()
	{
		return 0f;
	}

	public override float OnExit()
	{
		return 0f;
	}

	public override void OnEnterDidFinish()
	{
		Game.runtimeData.isEnteringUltimateEvolveFloor = false;
		Card card = null;
		// A regular evolve target takes precedence over a supreme-evolve base. If neither is set,
		// Evolute receives null.
		if (Game.runtimeData.monsterEvolveTarget != null)
		{
			card = Game.runtimeData.monsterEvolveTarget;
		}
		else if (Game.runtimeData.monsterSupremeEvolveBase != null)
		{
			card = Game.runtimeData.monsterSupremeEvolveBase;
		}
		CardViewController.Evolute(card, delegate
		{
			// The selections are cleared only when Evolute invokes this callback, so they stay set
			// until then.
			Game.runtimeData.monsterEvolveTarget = null;
			Game.runtimeData.monsterEvolveSacrificesList.Clear();
			Game.runtimeData.monsterEvolveSacrificesCards.Clear();
			Game.runtimeData.monsterSupremeEvolveBase = null;
			Game.runtimeData.monsterSupremeEvolveSacrificesList.Clear();
			Game.runtimeData.monsterSupremeEvolveSacrificesCards.Clear();
			AudioController.bgm.Play(TOS.Common.GetMainThemeBgmId(), true);
			ViewController.SwitchView(ViewIndex.INVENTORY_TAB_LIST, null, null);
		});
	}
}
