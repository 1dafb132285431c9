/*
 * A player active skill that adds a status which, while active, stops every player monster in the
 * level from taking enemy defence into account, and can also run an attached SkillOutcome.
 * Activate sets considerEnemyDefence false for each monster with this status as the argument, and
 * DeActivate sets it true with the same argument. The outcome is not saved; a restored status
 * looks it up again by id from the skill definition.
 */
using UnityEngine;

public class EnemyDefenceZeroStatus_AS : PlayerStatusActiveSkill
{
    /// <summary>
    /// May be null, in which case the status only changes how enemy defence is counted.
    /// </summary>
    public readonly SkillOutcome _skillOutcome;

    public EnemyDefenceZeroStatus_AS(int numOfTurn, int id, SkillOutcome skillOutcome = null)
    {
        _numOfTurn = numOfTurn;
        _id = id;
        _grouping = new int[] { 78 };
        _skillOutcome = skillOutcome;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill), true, false);
        SkillInstance.lab.AddStatus(new EnemyDefenceZeroStatus(playerMonsterInstance, _numOfTurn, _id, _skillOutcome), true);
    }
}

public class EnemyDefenceZeroStatus : PlayerStatus
{
    SkillOutcome _skillOutcome;
    public EnemyDefenceZeroStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id, SkillOutcome skillOutcome)
    {
        _playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
        this.id = id;
        _skillOutcome = skillOutcome;
        // _numOfTurn keeps the starting count while turnLeft counts down; both are saved.
        _numOfTurn = turnLeft;
    }

    public EnemyDefenceZeroStatus(int[] saveArray, ref int saveArrayCounter)
    {
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        _numOfTurn = saveArray[saveArrayCounter++];
        // If the id maps to some other skill type, _skillOutcome stays null after a restore.
        ActiveSkill activeSkill = ActiveSkill.SkillInit(this.id);
        if (activeSkill is EnemyDefenceZeroStatus_AS)
        {
            _skillOutcome = ((EnemyDefenceZeroStatus_AS)activeSkill)._skillOutcome;
        }
    }

    public override void Activate()
    {
        iconIndex = IconIndex.ICON026;
        grouping = new int[] { 78 };
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            Labyrinth.LevelPlayerMonster[i].considerEnemyDefence.SetFalse(this);
        }

        // The outcome runs only when CanActivateSkillOutcome allows it, with no enemy passed.
        if (CanActivateSkillOutcome(_skillOutcome))
        {
            _skillOutcome.Activate(null, _playerMonsterInstance, false);
        }
    }

    public override void DeActivate()
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            Labyrinth.LevelPlayerMonster[i].considerEnemyDefence.SetTrue(this);
        }

        // DeActivate checks only for null before calling the outcome's DeActivate.
        if (_skillOutcome != null)
        {
            _skillOutcome.DeActivate();
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        {
            // Type tag, then the four values the save-array constructor reads in the same order.
            saveArray[saveArrayCounter++] = 66;
            saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
            saveArray[saveArrayCounter++] = turnLeft;
            saveArray[saveArrayCounter++] = id;
            saveArray[saveArrayCounter++] = _numOfTurn;
        }
    }
}
