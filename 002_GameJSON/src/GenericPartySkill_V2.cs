/*
 * Holds paired lists of conditions and outcomes and activates them at the time chosen by
 * _activateTime. Modes 0 and 4 activate every outcome at once, and mode 1 does so before each new
 * gem move-down. Modes 2 and 3 activate the conditions first, then activate only outcomes whose
 * condition holds, before gem move-down or at the start of the player round. Except in mode 4,
 * outcomes are deactivated at the end of each round in which the player moved. _Save and _Load
 * write and read condition and outcome state in the same order.
 */
using UnityEngine;
using OBDEZA;

public class GenericPartySkill_V2 : PartySkill
{
    public SkillOutcome[] _skillOutcomes;
    public SkillCondition[] _skillCondition;
    public PassiveSkill2 _passiveSkill;
    private MIntParam _e_activateTime = new MIntParam();

    public GenericPartySkill_V2(SkillOutcome skillOutcome, int activateTime = 0)
    {
        // The single condition slot stays null so that condition indexes line up with outcome
        // indexes.
        _skillCondition = new SkillCondition[1];
        _skillOutcomes = new SkillOutcome[1];
        _skillOutcomes[0] = skillOutcome;
        _activateTime = activateTime;
    }

    public GenericPartySkill_V2(SkillOutcome[] skillOutcomes, int activateTime = 0)
    {
        // The conditions array gets the same length with null entries, because other methods index
        // it by outcome index.
        _skillCondition = new SkillCondition[skillOutcomes.Length];
        _skillOutcomes = skillOutcomes;
        _activateTime = activateTime;
    }

    public GenericPartySkill_V2(SkillCondition skillCondition, SkillOutcome skillOutcome, int activateTime = 0)
    {
        _skillCondition = new SkillCondition[1];
        _skillCondition[0] = skillCondition;
        _skillOutcomes = new SkillOutcome[1];
        _skillOutcomes[0] = skillOutcome;
        _activateTime = activateTime;
    }

    public GenericPartySkill_V2(SkillCondition[] skillCondition, SkillOutcome[] skillOutcomes, int activateTime = 0)
    {
        _skillCondition = skillCondition;
        _skillOutcomes = skillOutcomes;
        _activateTime = activateTime;
    }

    int _activateTime { get { return _e_activateTime.Value; } set { _e_activateTime.Value = value; } }
    protected override int[] _Save()
    {
        // Fixed 256-int buffer; only the first dataIndex entries written are returned.
        int[] data = new int[256];
        int dataIndex = 0;

        if (_skillOutcomes != null)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                // Null conditions write nothing, so _Load must see the same pattern of nulls to
                // read at the same offsets.
                if (_skillCondition[i] != null)
                {
                    _skillCondition[i].Save(data, ref dataIndex);
                }

                _skillOutcomes[i].Save(data, ref dataIndex);
            }
        }

        return ArrayLib.Extract(data, 0, dataIndex);
    }

    protected override void _Load(int[] saveArray)
    {
        // Reads in the order _Save wrote: each condition, if present, then its outcome.
        int index = 0;
        if (_skillOutcomes != null)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                if (_skillCondition[i] != null)
                {
                    _skillCondition[i].Load(saveArray, ref index);
                }

                _skillOutcomes[i].Load(saveArray, ref index);
            }
        }
    }

    public void ActualActivate()
    {
        for (int i = 0; i < _skillOutcomes.Length; i++)
        {
            // Passes the condition to the outcome itself, unlike ActivateSkillOutcome, which
            // checks the condition first and then passes null.
            _skillOutcomes[i].Activate(_skillCondition[i], null, true);
        }
    }

    void FirstGemMoveDownFunc()
    {
        // Runs on every event before new gems move down, so mode 1 activates all outcomes each
        // time the event fires.
        switch (_activateTime)
        {
            case 1:
                ActualActivate();
                break;
            case 2:
                ActivateSkillOutcome();
                break;
        }
    }

    void StartProcessPlayerRoundFunc()
    {
        if (_activateTime == 3) ActivateSkillOutcome();
    }

    protected override void _Activate()
    {
        switch (_activateTime)
        {
            case 0:
            case 4:
                ActualActivate();
                break;
            case 1:
                SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
                break;
            case 2:
                ActivateSkillCondition();
                SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
                break;
            case 3:
                ActivateSkillCondition();
                SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
                break;
        }
        // Mode 4 does not subscribe, so this class never deactivates its outcomes at round end.
        if (_activateTime != 4) SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    protected void ActivateSkillCondition()
    {
        //condition
        if (_skillCondition != null && _skillCondition.Length > 0)
        {
            for (int i = 0; i < _skillCondition.Length; i++)
            {
                if (_skillCondition[i] != null)
                {
                    // Conditions are activated against the party leader.
                    _skillCondition[i].Activate(Labyrinth.playerLeader);
                }
            }
        }
    }

    protected void ActivateSkillOutcome()
    {
        //outcome
        if (_skillOutcomes != null && _skillOutcomes.Length > 0)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                if (_skillOutcomes[i] != null)
                {
                    // A missing or null condition counts as met; an invalid one skips its outcome
                    // for this call only.
                    if (_skillCondition != null && _skillCondition.Length > i && _skillCondition[i] != null)
                    {
                        if (!_skillCondition[i].IsValid())
                        {
                            continue;
                        }
                    }

                    // Outcomes that are already active are not activated again, so repeated events
                    // fire each one at most once until it is deactivated.
                    if (!_skillOutcomes[i].GetIsActivated())
                    {
                        _skillOutcomes[i].Activate(null, null, true);
                    }
                }
            }
        }
    }

    protected void EndWholeRoundFunc()
    {
        // Outcomes end only after rounds in which the player moved.
        if (Puzzle.protectedData.haveMoved)
        {
            DeActivateSkillOutcome();
        }
    }

    public override void DeActivate()
    {
        // Removes all three handlers whatever the mode; removing a handler that was never added
        // leaves the event as it was. Outcomes are not deactivated here.
        SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
        SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    protected void DeActivateSkillOutcome()
    {
        if (_skillOutcomes != null)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                _skillOutcomes[i].DeActivate();
            }
        }
    }

    public override void ReInit()
    {
        // Passes re-initialisation on to _passiveSkill when one is set.
        if (_passiveSkill != null)
        {
            _passiveSkill.ReInit();
        }
    }
}
