/*
 * Grants a one-round critical boost once any battle-zone enemy is marked as waiting to die. Every
 * party skill returned for ID 4 that is an AddIDCriticalHitTeamSkill containing series 11 or 95
 * gets a forced chance of 1 for one round. The end-of-round handler then clears the face hint and
 * the flag. Save stores the flag and the caster index, so Load can run the activation again.
 */
using UnityEngine;

using OBDEZA;
public class SO_AlterCritialTeamSkill:SkillOutcome{
    public SO_AlterCritialTeamSkill()
    {
        isActivating = 0;
    }
    /// <summary>
    /// Wrapped in MIntParam; 1 means the boost is in effect. This is the value Save and Load
    /// persist.
    /// </summary>
    private MIntParam _eisActivating = new MIntParam();
    private int isActivating{get{return _eisActivating.Value;}
        set{_eisActivating.Value = value;}
    }

    protected override void _Activate()
    {
        // Returns after the first dying enemy, so ActualActivate runs at most once per activation
        // and subscribes its round handler only once.
        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
            if (Labyrinth.BattleZoneEnemy [i].waitingToDie) {
                ActualActivate ();
                return;
            }
        }

    }

    protected override void _DeActivate(){
    }

    private void ActualActivate(){
        PartySkill[] partySkillArray = PartySkill.GetSkillsByID (4);
        bool isDisplayed = false;

        for (int i = 0; i < partySkillArray.Length; i++) {
            AddIDCriticalHitTeamSkill temp = partySkillArray [i] as AddIDCriticalHitTeamSkill;
            if (temp == null)
                continue;

            if (temp.ContainsSeriesID (11) || temp.ContainsSeriesID (95)) {
                temp.SetOverrideChanceFor1Round (1f);
                isDisplayed = true;
            }
        }

        isActivating = 1;

        if (isDisplayed)
            SkillInstance.DisplayPlayerFaceHint (_caster);

        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    private void EndWholeRoundFunc()
    {
        // Rounds where the player has not moved leave the handler subscribed, so the hint and flag
        // last until a round with a move.
        if (!Puzzle.protectedData.haveMoved)
            return;
        SkillInstance.UnDisplayPlayerFaceHint (_caster);
        isActivating = 0;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    public override void Save (int[] saveArray, ref int saveArrayCounter)
    {
        saveArray [saveArrayCounter++] = isActivating;
        // A null caster is saved as -1. Load's range check then leaves _caster unchanged.
        if (_caster == null)
            saveArray [saveArrayCounter++] = -1;
        else
            saveArray [saveArrayCounter++] = _caster.arrayIndex;
    }

    public override void Load (int[] saveArray, ref int saveArrayCounter)
    {
        isActivating = saveArray [saveArrayCounter++];
        int target = saveArray [saveArrayCounter++];
        // Restoring an active state re-applies the override and subscribes the end-of-round
        // handler again.
        if (isActivating == 1) {
            if(target >= 0 && target < Labyrinth.LevelPlayerMonster.Count)
                _caster = Labyrinth.LevelPlayerMonster [target];
            ActualActivate ();
        }
    }
}
