/*
 * Timed status that applies an attack and recover boost, plus an optional move-gem time change, to
 * the players chosen by the originating skill. Activate rebuilds that skill from its id to borrow
 * its player selector, then creates and activates the outcomes; DeActivate reverses whichever
 * outcomes exist. Save writes a tag, the fields and a length-prefixed grouping, and the loading
 * constructor reads the same layout back.
 */
using OBDEZA;
using UnityEngine;

public class IncreaseAbilityStatus : PlayerStatus
{
    IconIndex _iconIndex;
    SkillOutcome [] _skillOutcome;
    bool _showHint;
    MFloatParam _e_attackRate = new MFloatParam ();
    MFloatParam _e_recoverRate = new MFloatParam ();
    MFloatParam _e_addMoveGemTime = new MFloatParam ();

    public IncreaseAbilityStatus (PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id, int[] grouping, IconIndex iconIndex, float attackRate, float recoverRate, float addMoveGemTime = 0f, bool showHint = false)
    {
        _playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
        this.id = id;
        this.grouping = grouping;
        this._iconIndex = iconIndex;
        _attackRate = attackRate;
        _recoverRate = recoverRate;
        _addMoveGemTime = addMoveGemTime;
        _showHint = showHint;
    }

    /// <summary>
    /// Expects the 80 tag to be already consumed; a null array returns early and leaves every field
    /// at its default.
    /// </summary>
    public IncreaseAbilityStatus(int[] saveArray, ref int saveArrayCounter){
        if (saveArray == null) {
            return;
        }
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster [saveArray [saveArrayCounter++]];
        turnLeft = saveArray [saveArrayCounter++];

        id = saveArray [saveArrayCounter++];

        int l = saveArray[saveArrayCounter++];
        grouping = new int[l];
        for (int i=0; i<l; i++)
        {
            grouping[i] = saveArray[saveArrayCounter++];
        }

        _iconIndex = (IconIndex) saveArray [saveArrayCounter++];
        // Rates are stored as thousandths, matching Save.
        _attackRate = saveArray [saveArrayCounter++] / 1000f;
        _recoverRate = saveArray [saveArrayCounter++] / 1000f;
        _addMoveGemTime = saveArray [saveArrayCounter++] / 1000f;
    }

    float _attackRate { get { return _e_attackRate.Value; } set { _e_attackRate.Value = value; } }
    float _recoverRate { get { return _e_recoverRate.Value; } set { _e_recoverRate.Value = value; } }
    float _addMoveGemTime { get { return _e_addMoveGemTime.Value; } set { _e_addMoveGemTime.Value = value; } }
    public override void Activate ()
    {
        iconIndex = _iconIndex;

        GetPlayersObj getPlayersObj = null;
        // A skill that is neither IncreaseAbilityAS nor ChangeAttackBaseOnCD leaves the selector
        // null; then no outcome is created and DeActivate has nothing to undo.
        ActiveSkill activeSkill = ActiveSkill.SkillInit (id);
        if (activeSkill.HaveType<IncreaseAbilityAS> ()) {
            getPlayersObj = activeSkill.GetSkillAs<IncreaseAbilityAS> ().GetGetPlayersObj ();
        } else if (activeSkill.HaveType<ChangeAttackBaseOnCD> ()) {
            getPlayersObj = activeSkill.GetSkillAs<ChangeAttackBaseOnCD> ().GetGetPlayersObj ();
        }

        if (getPlayersObj != null)
        {
            // The selector is pointed at this status's monster before the outcomes use it.
            getPlayersObj.SetPlayerMonsterInstance (_playerMonsterInstance);

            // Slot 1 stays null unless addMoveGemTime is non-zero, which is why both loops skip
            // nulls.
            _skillOutcome = new SkillOutcome[2];
            _skillOutcome[0] = new SO_IncreaseAbility (PlayerMonsterGetType.NONE, null, _attackRate, _recoverRate, 1f, getPlayersObj, -1, 0, _showHint);
            if (_addMoveGemTime != 0f)
            {
                _skillOutcome[1] = new SO_AlterMoveGemTime(_addMoveGemTime, SO_AlterMoveGemTime.NonRepeatIndex.CanRepeat, 3);
            }
            for (int i = 0; i < _skillOutcome.Length; i++)
            {
                if (_skillOutcome[i] != null)
                {
                    _skillOutcome[i].Activate(null, _playerMonsterInstance);
                }
            }
        }
    }

    public override void DeActivate()
    {
        // Does nothing if Activate never built the outcomes.
        if (_skillOutcome != null)
        {
            for (int i = 0; i < _skillOutcome.Length; i++)
            {
                if (_skillOutcome[i] != null)
                {
                    _skillOutcome[i].DeActivate();
                }
            }
        }
    }

    public override void Save (int[] saveArray, ref int saveArrayCounter)
    {
        saveArray [saveArrayCounter++] = 80; 
        saveArray [saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray [saveArrayCounter++] = turnLeft;
        saveArray [saveArrayCounter++] = id;
        // The length is written before the elements so the loader knows how many to read back.
        saveArray [saveArrayCounter++] = grouping.Length;
        for (int i = 0; i < grouping.Length; i++)
        {
            saveArray[saveArrayCounter++] = grouping[i];
        }
        saveArray [saveArrayCounter++] = (int)_iconIndex;
        // Casting truncates: 1.5 saves as 1500 and reloads as 1.5, while 1.2345 reloads as 1.234.
        saveArray [saveArrayCounter++] = (int)(_attackRate * 1000);
        saveArray [saveArrayCounter++] = (int)(_recoverRate * 1000);
        saveArray [saveArrayCounter++] = (int)(_addMoveGemTime * 1000);
    }
}
