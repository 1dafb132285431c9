/*
 * An active skill that puts an element-specific damage boost on every enemy. Activate hands its
 * stored settings to a new IncreaseAttackIfContinueDamageWithSameElementStatus through
 * EnemyStatus.AddToAll. CheckCanUse refuses the skill while any level player monster carries a
 * status whose first grouping value equals this skill's. GetRuntimeInfo scans the battle-zone
 * enemies for the status owned by _defaultPlayerMonsterInstance and formats its next multiplier as
 * text.
 */
using UnityEngine;
using OBDEZA;


public class IncreaseAttackIfContinueDamageWithSameElement : EnemyStatusActiveSkill
{
    /// <summary>
    /// Defaults give a 20% starting boost that grows by 20% per round up to 120%. A chargeType of
    /// -1 means the status only grows at the start of each player round.
    /// </summary>
    public IncreaseAttackIfContinueDamageWithSameElement(int element, int id, float initPercent = 0.20f, float maxCurrentAttackIncreasePercent = 1.2f, float addPercentPerRound = 0.2f, int chargeType = -1)
        : base()
    {
        _element = element;
        // The group id is the element plus 2, so element 3 gives group 5. The status sets the same
        // value in its Activate, and CheckCanUse compares against it.
        _grouping = new[] { element + 2 };
        _id = id;
        _initPercent = initPercent;
        _maxCurrentAttackIncreasePercent = maxCurrentAttackIncreasePercent;
        _addPercentPerRound = addPercentPerRound;
        _chargeType = chargeType;
		SetRuntimeInfoType(RuntimeInfoType.CURRENT_MULTIPLIER);
    }

    /// <summary>
    /// Each value lives in an MIntParam or MFloatParam, and the property only reads or writes its
    /// Value.
    /// </summary>
    private OBDEZA.MIntParam _e_element = new MIntParam();
    private int _element
    {
        get { return _e_element.Value; }
        set { _e_element.Value = value; }
    }
    private OBDEZA.MFloatParam _e_initPercent = new MFloatParam();
    private float _initPercent
    {
        get { return _e_initPercent.Value; }
        set { _e_initPercent.Value = value; }
    }
    private OBDEZA.MFloatParam _e_maxCurrentAttackIncreasePercent = new MFloatParam();
    private float _maxCurrentAttackIncreasePercent
    {
        get { return _e_maxCurrentAttackIncreasePercent.Value; }
        set { _e_maxCurrentAttackIncreasePercent.Value = value; }
    }
    private OBDEZA.MFloatParam _e_addPercentPerRound = new MFloatParam();
    private float _addPercentPerRound
    {
        get { return _e_addPercentPerRound.Value; }
        set { _e_addPercentPerRound.Value = value; }
    }
    private OBDEZA.MIntParam _e_chargeType = new MIntParam();
    private int _chargeType
    {
        get { return _e_chargeType.Value; }
        set { _e_chargeType.Value = value; }
    }

    public override bool CheckCanUse()
    {
        // With no grouping, or a lone 0, the skill is allowed at once and base.CheckCanUse is not
        // consulted.
        if (_grouping == null ||
            _grouping.Length == 0 ||
            (_grouping.Length == 1 && _grouping[0] == 0))
        {
            return true;
        }
        for (int a = 0; a < Labyrinth.LevelPlayerMonster.Count; a++)
        {
            PlayerMonsterInstance p = Labyrinth.LevelPlayerMonster[a];
            if (p.singlePlayerStatus == null)
            {
                continue;
            }
            if (p.singlePlayerStatus.grouping == null)
            {
                continue;
            }
            // Only the first grouping entry on each side is compared, and a single match blocks
            // use.
            if (p.singlePlayerStatus.grouping[0] == _grouping[0])
            {
                return false;
            }
        }
        return base.CheckCanUse();
    }
    public override void Activate(PlayerMonsterInstance playerMonserInstance)
    {
        EnemyStatus.AddToAll(new IncreaseAttackIfContinueDamageWithSameElementStatus(
         playerMonserInstance, _element, _id, _initPercent, _maxCurrentAttackIncreasePercent, _addPercentPerRound, _chargeType));
    }

	public override string GetRuntimeInfo()
	{
        // "1.0" is returned when there is no default monster or no matching status is found.
        string runtimeValue = "1.0";
		if (_defaultPlayerMonsterInstance != null)
		{
            float currentMultiplier = 0f;
            for (int a = 0; a < Labyrinth.BattleZoneEnemy.Count; a++)
            {
                if (Labyrinth.BattleZoneEnemy[a] != null && Labyrinth.BattleZoneEnemy[a].myStatus != null)
                {
                    for (int b = 0; b < Labyrinth.BattleZoneEnemy[a].myStatusCounter; b++)
                    {
                        // Statuses are matched by owner identity, so boosts placed by other player
                        // monsters are ignored.
                        if (Labyrinth.BattleZoneEnemy[a].myStatus[b] != null && Labyrinth.BattleZoneEnemy[a].myStatus[b]._playerMonsterInstance != null && Labyrinth.BattleZoneEnemy[a].myStatus[b]._playerMonsterInstance == _defaultPlayerMonsterInstance)
                        {
                            if (Labyrinth.BattleZoneEnemy[a].myStatus[b] is IncreaseAttackIfContinueDamageWithSameElementStatus)
                            {
                                currentMultiplier = ((IncreaseAttackIfContinueDamageWithSameElementStatus)Labyrinth.BattleZoneEnemy[a].myStatus[b]).GetComingGemAttackMultiplier();
                                // This break leaves only the inner loop, so a later enemy with a
                                // matching status overwrites the value.
                                break;
                            }
                        }
                    }
                }
            }
            // A multiplier of 0 means no status was found, so the default text is kept.
            if (currentMultiplier > 0)
            {
                // Whole values get ".0" appended, so 2 shows as "2.0" to match "1.0"; 1.4 prints
                // as "1.4".
                if (currentMultiplier % 1 == 0)
                {
                    runtimeValue = currentMultiplier + ".0";
                }
                else
                {
                    runtimeValue = currentMultiplier.ToString();
                }
            }
		}
		return runtimeValue;
	}
}
