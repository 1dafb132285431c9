/*
 * Defines an active skill that, when used, attaches a DiffEnemyAbilityDiffSkillStatus to the
 * labyrinth with every configured value and then saves the game. CheckCanUse blocks a second use
 * while any level player monster already holds such a status. When _showMultiplier is set,
 * GetRuntimeInfo reads the current multiplier back from the live status for display. The public
 * getters let a restored status rebuild its configuration from this skill by id.
 */
using UnityEngine;

public class DiffEnemyAbilityDiffSkillAS : PlayerStatusActiveSkill
{
    private OBDEZA.MIntParam _e_abilityType = new OBDEZA.MIntParam();
    int _abilityType
	{
		get{ return _e_abilityType.Value; }
		set{ _e_abilityType.Value = value; }
	}
    /// <summary>
    /// Thresholds, outcomes and multipliers are parallel arrays: the status picks one index and
    /// uses the entry at that index from each of them.
    /// </summary>
    float[] _abilitiesValue;
    SkillOutcome[] _skillOutcomes;
    bool _showMultiplier;
    float[] _multipliers;
    OBDEZA.MIntArray _grouping;
    IconIndex _iconIndex;

    public DiffEnemyAbilityDiffSkillAS(
        int[] grouping, IconIndex iconIndex,
        int abilityType, float[] abilitiesValue, SkillOutcome[] skillOutcomes,
        int id, bool showMultiplier, float[] multipliers)
    {
        _grouping = new OBDEZA.MIntArray(grouping);
        _iconIndex = iconIndex;
        _abilityType = abilityType;
        _abilitiesValue = abilitiesValue;
        _skillOutcomes = skillOutcomes;
        _id = id;
        _showMultiplier = showMultiplier;
        _multipliers = multipliers;

        if(_showMultiplier)
        {
            SetRuntimeInfoType(SkillInstance.RuntimeInfoType.CURRENT_MULTIPLIER);
        }
    }
    public int GetAbilityType{ get{ return _abilityType; } }
    public float[] GetAbilitiesValue{ get{ return _abilitiesValue; } }
    public SkillOutcome[] GetSkillOutcomes{ get{ return _skillOutcomes; } }
    public bool GetShowMultiplier{ get{ return _showMultiplier; } }
    public float[] GetMultipliers{ get{ return _multipliers; } }
    public override bool CheckCanUse()
    {
        // Returns false as soon as any level player monster's singlePlayerStatus is a
        // DiffEnemyAbilityDiffSkillStatus, so the skill cannot stack; with no such status, or no
        // monsters at all, it is usable.
        for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            PlayerStatus status = Labyrinth.LevelPlayerMonster[i].singlePlayerStatus;
            if(status != null)
            {
                if(status is DiffEnemyAbilityDiffSkillStatus)
                {
                    DiffEnemyAbilityDiffSkillStatus tmpStatus = (DiffEnemyAbilityDiffSkillStatus)status;
                    if(tmpStatus != null)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }
    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        // The status receives the grouping as an OBDEZA.MIntArray and converts it to a plain int
        // array itself; the game is saved straight after the status is added.
        SkillInstance.lab.AddStatus(
            new DiffEnemyAbilityDiffSkillStatus(
                playerMonster,
                _grouping,
                _iconIndex,
                _abilityType,
                _abilitiesValue,
                _skillOutcomes,
                _id,
                _showMultiplier,
                _multipliers), true);
        RestoreGameplay.SaveGame(false);
    }
    public override string GetRuntimeInfo()
    {
        // Falls back to "1.0" when multipliers are hidden or no matching status exists; if several
        // statuses match, the last one in Labyrinth.status decides the result.
        string retString = "1.0";
        if(_showMultiplier)
        {
            for(int i = 0; i < Labyrinth.status.Length; i++)
            {
                if(_defaultPlayerMonsterInstance != null)
                {
                    if(Labyrinth.status[i] is DiffEnemyAbilityDiffSkillStatus)
                    {
                        float multi = ((DiffEnemyAbilityDiffSkillStatus)Labyrinth.status[i]).GetCurrentMultiplier();
                        if(multi % 1 == 0) // check if int, since float ToString doesn't convert to int string properly
                        {
                            // For example, a multiplier of 2 gives "2.0", while 1.5 falls to the
                            // else branch and stays "1.5".
                            retString = multi.ToString() + ".0";
                        }
                        else
                        {
                            retString = multi.ToString();
                        }
                    }
                }
            }
        }
        return retString;
    }
}
