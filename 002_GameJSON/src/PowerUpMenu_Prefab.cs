/*
 * Builds a panel of sacrifice card icons and fills it from monster cards or from rune IDs. Setup
 * must run first: it takes icons from the shared card-icon cache, parents them under the
 * background and lays them out. OnDestroy returns those icons to the cache. loadSacrificeList
 * shows the cards, marks skill overlap with the current upgrade target and computes mergeCoin.
 * loadSacrificeRunesList only fills the icons and shows the existing mergeCoin. OnExit clears the
 * same-skill effects before it runs the caller's callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpMenu_Prefab : ContainerObject 
{
    public GameObject background_GO;

    public tk2dSprite bg_Spr;
    public tk2dSprite ref_Spr;

    private Transform _cachedBackground_T;
	private Transform _background_T
    {
        get
        {
            if (_cachedBackground_T == null)
            {
                _cachedBackground_T = background_GO.GetComponent<Transform>();
            }
            return _cachedBackground_T;
        }
    }

    public TextMesh sourceMonster_TM; 
    public TextMesh gold_TM;

    /// <summary>
    /// The length comes from config, and Setup replaces the array with five slots in tutorial mode.
    /// Both loaders index their input arrays with the same i, so an input needs at least this many
    /// entries.
    /// </summary>
    private GridViewDataCardIcon[] sacrificeList = new GridViewDataCardIcon[Core.Config.MAX_MONSTER_UPGRADE_SACRIFIES];
    public int mergeCoin;
    public GameObject[] plusGO;

    public void OnDestroy()
    {
        // Slots stay null until Setup fills them, so the null check lets an object destroyed
        // before Setup skip the release.
        foreach (GridViewDataCardIcon g in sacrificeList)
        {
            if (g != null)
            {
                ResourcesManager.CachedCardIconManager.ReleaseIcon(g);
            }
        }
    }

	public override void Setup ()
	{	
        if (Game.tutorialMode)
        {
            this.sacrificeList = new GridViewDataCardIcon[5];
        }

		// Slots are 124 apart from x -299, so slots 0 to 4 sit at -299, -175, -51, 73 and 197.
		float initX = -299.0f;
		float initY = 109.0f;
		if (Game.tutorialMode)
		{
			initY = 51.0f;	
		}
		for (int i = 0; i < sacrificeList.Length; i ++)
		{
			sacrificeList[i] = ResourcesManager.CachedCardIconManager.GetIcon();
            sacrificeList[i].onTap = null;
			sacrificeList[i].Setup();
			sacrificeList[i].transform.parent = background_GO.transform;
			sacrificeList[i].transform.localPosition = new Vector3(initX, initY, -2.0f);
			
			initX += 124.0f;
			// After the fifth slot x goes back to -299 and y drops to -10, so slots 5 and up form
			// a second row. The tutorial's five slots fill one row at y 51.
			if (i == 4)
			{
				initX = -299.0f;
				initY = -10.0f;
			}
		}
		
		if (Game.tutorialMode)
		{
			// The tutorial swaps in the OldMonstersPanel sprite from ref_Spr's collection, raises
			// it by 61 and hides the plus markers.
			bg_Spr.Collection = ref_Spr.Collection;
			bg_Spr.SetSprite("OldMonstersPanel");
			bg_Spr.transform.localPosition += new Vector3(0, 61.0f, 0);
			
			for (int i = 0; i < plusGO.Length; i++)
			{
				plusGO[i].SetActive(false);	
			}
		}
	}	

    public override float OnExit(System.Action onComplete = null)
    {
        // The effects are cleared inside the callback given to base.OnExit, so this happens once
        // the base exit finishes.
        return base.OnExit(() =>
        {
            for (int i = 0; i < sacrificeList.Length; i++)
            {
                ResetSameSkillEffect(sacrificeList[i]);
            }
            if (onComplete != null) onComplete();
        });
    }

	public bool loadSacrificeList(Card[] sacrificeCards)
	{
		bool isSacrificed = false;
		int mergeBonus = 0;
		int totalMonsters = 0;

        List<int> materialIDList = new List<int>();
        foreach (Card card in sacrificeCards)
        {
            // Only non-null cards with a positive monsterId go into the merge bonus lookup.
            if (card != null && card.monsterId > 0)
            {
                materialIDList.Add(card.monsterId);
            }                    
        }

        List<int> mergeBonusList = Game.GetMaterialMergeBonusList(materialIDList);

		for (int i = 0; i < sacrificeList.Length; i ++)
        {
            if (sacrificeCards[i] != null)
			{
				DataCardIcon data = new DataCardIcon(sacrificeCards[i]);
				data.SetInitAction((commData, prefab)=>
				{
					prefab.addOn.BotText_TC.gameObject.SetActive(true);
					prefab.addOn.expUp_GO.SetActive(false);
					prefab.addOn.soulUp_GO.SetActive(false);
					prefab.SetBotText(GridViewDataCardIcon.BotTextType.LEVEL);	
                }
                );
				
				sacrificeList[i].Init(data);

				isSacrificed = true;
				totalMonsters ++;

				// A border is drawn only when flags equals one of these three values exactly.
				switch (sacrificeCards[i].flags)
				{
					case Monster.Flag.PERFECT_MERGE: sacrificeList[i]._cardIcon.SetShinningBorder(true, new Color(1, 0.925f, 0.282f)); break;
					case Monster.Flag.SKILL_LEVEL_UP: sacrificeList[i]._cardIcon.SetShinningBorder(true, new Color(0.45f, 1, 1)); break;
					case Monster.Flag.LEVEL_UP: sacrificeList[i]._cardIcon.SetShinningBorder(true, Core.Config.COLOR.CARD_BONUS); break;	
				}
				mergeBonus += sacrificeCards[i].bonus;
			}
			else
			{
				// A null card leaves its slot showing an empty NONE icon.
				sacrificeList[i].Init(new DataCardIcon(DataCardIcon.Type.NONE, 0 ,null));
			}

            // Effects are applied only when an upgrade target exists and the slot has an active
            // icon. If its monsterId is in this batch's merge bonus list, the same-skill and chain
            // effects are forced on.
            if (Game.runtimeData.monsterUpgradeTarget != null && sacrificeList[i].cardIcon != null && sacrificeList[i].cardIcon.IsActive())
            {
                DisplaySameSkillEffect(Game.runtimeData.monsterUpgradeTarget, sacrificeList[i]);
                sacrificeList[i].SetChainEffect(Game.IsInMergeBonusList(sacrificeList[i].cardIcon.card.monsterId), false);
                if (mergeBonusList.Contains(sacrificeList[i].cardIcon.card.monsterId))
                {
                    sacrificeList[i].SetSameSkillVisualEffect();
                    sacrificeList[i].SetChainEffect(true, true);
                }
            }
            else
            {
                ResetSameSkillEffect(sacrificeList[i]);
            }
        }

		if (isSacrificed)
		{
			// The target's own bonus is added once, and only when at least one card is present.
			mergeBonus += Game.runtimeData.monsterUpgradeTarget.bonus;
		}
		
		int targetMergeCoin = Game.runtimeData.monsterUpgradeTarget != null ? Game.runtimeData.monsterUpgradeTarget.mergeCoin : 0;
		Watchdog.Log("Upgrade formula: " + targetMergeCoin + " * " + totalMonsters + " + " + mergeBonus + " * " + Core.Config.UPGRADE_CARDBOUNS_COST);
		// Example: target mergeCoin 100, three cards with bonuses 2, 0 and 1, and a target bonus
		// of 1 give 100*3 + 4*UPGRADE_CARDBOUNS_COST. With no cards the result is 0.
		this.mergeCoin = targetMergeCoin * totalMonsters + mergeBonus * Core.Config.UPGRADE_CARDBOUNS_COST;
		gold_TM.text = Locale.t("LABEL_17_1", "@num", Common.number(mergeCoin));
		gold_TM.GetComponent<TextContent>().SetColorText(gold_TM.text, gold_TM.GetComponent<TextContent>().color);

		return isSacrificed;
	}

    private void DisplaySameSkillEffect(Card upgradeTarget, GridViewDataCardIcon sacrifice)
    {
        bool hasSkill = false;
	    // Each normal skill of the target is checked, with ID 0 skipped. The first skill the
	    // sacrifice also has turns the effect on.
	    for (int i = 0; i < Game.database.monsters[upgradeTarget.monsterId].GetNormalSkillCount(); i++)
	    {
            int skillID = Game.database.monsters[upgradeTarget.monsterId].GetNormalSkillIDAtIndex(i);
            if (skillID == 0)
            {
                continue;
            }
            if (Game.database.monsters[sacrifice.cardIcon.card.monsterId].findNormalSkillBySkillID(skillID) != null)
            {
                hasSkill = true;
                break;
            }
        }
        if (hasSkill)
        {
            sacrifice.SetSameSkillVisualEffect();        
        }
        else
        {
            sacrifice.RemoveSameSkillVisualEffect();
        }
    }

    private void ResetSameSkillEffect(GridViewDataCardIcon sacrifice)
    {
        sacrifice.RemoveSameSkillVisualEffect();     
    }

    public bool loadSacrificeRunesList(int[] sacrificeRunes)
    {
        bool isSacrificed = false;
        int mergeBonus = 0;
        int totalMonsters = 0;

        for (int i = 0; i < sacrificeList.Length; i++)
        {
            // Positive IDs are looked up in the user's rune inventory, and zero or less leaves the
            // slot empty.
            if (sacrificeRunes[i] > 0)
            {
                Rune rune = Game.runtimeData.user.runesInventory.GetRune(sacrificeRunes[i]);
                DataCardIcon data = new DataCardIcon(rune);
                data.SetInitAction((commData, prefab) =>
                {
                    prefab.addOn.BotText_TC.gameObject.SetActive(true);
                    prefab.addOn.expUp_GO.SetActive(false);
                    prefab.addOn.soulUp_GO.SetActive(false);
                }
                );

                sacrificeList[i].Init(data);
                isSacrificed = true;
                totalMonsters++;
            }
            else
            {
                sacrificeList[i].Init(new DataCardIcon(DataCardIcon.Type.NONE, 0, null));
            }
            
        }

        // mergeCoin is not recomputed here, so this shows whatever value it last held.
        gold_TM.text = Locale.t("LABEL_17_1", "@num", Common.number(mergeCoin));
        gold_TM.GetComponent<TextContent>().SetColorText(gold_TM.text, gold_TM.GetComponent<TextContent>().color);

        return isSacrificed;
    }
}
