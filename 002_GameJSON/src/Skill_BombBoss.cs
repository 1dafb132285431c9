/*
 * Boss outcomes that penalise the player while bomb gems are on the board. The base finds the
 * BombGemV2EA attribute, alone or inside a MultiEnemyAttributeEA, and freezes on activation. It
 * then recounts bombs at each player-round start and after each non-null skill use: any bomb keeps
 * the freeze, zero bombs lift it. The isFreezeAction flag lets the _FreezeAction and
 * _UnFreezeAction hooks run only on a real change, so they come in matched pairs. Subclasses put
 * the penalty in those hooks or in enemy-round handlers.
 */
using System;
using UnityEngine;
using OBDEZA;

public abstract class SO_HaveErasedBombGemBoss : SkillOutcome
{
    private bool isFreezeAction;
    protected BombGemV2EA bossSkill;
    /// <summary>
    /// Count taken at the end of each whole round; numOfBombGemThisRound holds the count from the
    /// latest player-round start or skill use.
    /// </summary>
    protected int numOfBombGemLastRound;
    protected int numOfBombGemThisRound;

    protected SO_HaveErasedBombGemBoss()
    {
    }

    protected override void _Activate()
    {
        // The bomb attribute may be the skill state itself or one entry of a multi-attribute
        // state; the first match wins.
        var tmpES = _skillStateEA;
        bossSkill = tmpES as BombGemV2EA;
        if (bossSkill == null)
        {
            var MEA = tmpES as MultiEnemyAttributeEA;
            for (var i = 0; i < MEA._enemyAttributes.Length; i++)
            {
                bossSkill = MEA._enemyAttributes[i] as BombGemV2EA;
                if (bossSkill != null) { break; }
            }
        }
        // Without a bomb attribute nothing is hooked or frozen, which is why subclasses test
        // bossSkill again after calling this.
        if (bossSkill == null) { return; }

        SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;

        FreezeAction();

        SkillInstance.useSkillEvent += UseSkillFunc;
    }

    protected override void _DeActivate()
    {
        // Undoing the freeze first lets subclass hooks remove what _FreezeAction added; if
        // activation stopped early, the flag is false and nothing runs.
        UnFreezeAction();
        SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.useSkillEvent -= UseSkillFunc;
    }

    protected virtual void _FreezeAction()
    {
        
    }

    protected virtual void _UnFreezeAction()
    {

    }

    private void EndWholeRoundFunc()
    {
        bossSkill.UpdateNumGemWithBomb();
        numOfBombGemLastRound = bossSkill.gemWithBombCounter;
    }

    private void StartProcessPlayerRoundFunc()
    {
        bossSkill.UpdateNumGemWithBomb();
        numOfBombGemThisRound = bossSkill.gemWithBombCounter;

        // Any bomb left keeps or restores the penalty; repeated calls in the same state do nothing
        // because of the flag.
        if (numOfBombGemThisRound == 0)
        {
            UnFreezeAction();
        }
        else
        {
            FreezeAction();
        }
    }

    private void FreezeAction()
    {
        if (!isFreezeAction)
        {
            isFreezeAction = true;
            _FreezeAction();
        }
    }

    private void UnFreezeAction()
    {
        if (isFreezeAction)
        {
            isFreezeAction = false;
            _UnFreezeAction();
        }
    }

    private void UseSkillFunc(ActiveSkill activeSkill)
    {
        if (activeSkill != null)
        {
            StartProcessPlayerRoundFunc();
        }
    }

    protected void InfectAll()
    {
        // Add bomb tiles around existing bomb tiles
        bossSkill.UpdateNumGemWithBomb();
        // Takes the first gemWithBombCounter entries of gemWithBomb; each is located on the board
        // by its position in Puzzle.instance.puzzleGems.
        var tmpList = ArrayLib.Extract<PuzzleGem>(bossSkill.gemWithBomb, 0, bossSkill.gemWithBombCounter);
        for (var i = 0; i < tmpList.Length; i++)
        {
            Infect(Array.IndexOf(Puzzle.instance.puzzleGems, tmpList[i]));
        }
    }

    /// <summary>
    /// Asks for a bomb on all eight neighbours of the gem at index: for x 2, y 3 that is every cell
    /// from (1,2) to (3,4) except (2,3) itself.
    /// </summary>
    protected void Infect(int index)
    {
        var xIndex = PuzzleGem.findXPos(index);
        var yIndex = PuzzleGem.findYPos(index);
        bossSkill.CreateBomb(xIndex - 1, yIndex - 1);
        bossSkill.CreateBomb(xIndex - 1, yIndex);
        bossSkill.CreateBomb(xIndex - 1, yIndex + 1);
        bossSkill.CreateBomb(xIndex, yIndex - 1);
        bossSkill.CreateBomb(xIndex, yIndex + 1);
        bossSkill.CreateBomb(xIndex + 1, yIndex - 1);
        bossSkill.CreateBomb(xIndex + 1, yIndex);
        bossSkill.CreateBomb(xIndex + 1, yIndex + 1);
    }
}

/// <summary>
/// Freezes every player monster's cooldown countdown while bombs remain; can place bombs at start
/// and, if contagious, spread them each enemy round.
/// </summary>
public class SO_PlayerNotReduceCDBombBoss : SO_HaveErasedBombGemBoss
{
    private readonly bool _isContagious;

    private readonly int _numGemAtStart;

    public SO_PlayerNotReduceCDBombBoss(bool isContagious = false, int numGemAtStart = 0)
    {
        _isContagious = isContagious;
        _numGemAtStart = numGemAtStart;
    }

    protected override void _Activate()
    {
        base._Activate();
        // Starting bombs need RestoreGameplay.useNewEnemy; CreateBomb(1) is then called
        // _numGemAtStart times.
        if (bossSkill == null) { return; }
        if (RestoreGameplay.useNewEnemy)
        {
            for (var i = 0; i < _numGemAtStart; i++)
            {
                bossSkill.CreateBomb(1);
            }
        }
        SkillInstance.startProcessEnemyRoundEvent += StartProcessEnemyFunc;
    }

    protected override void _DeActivate()
    {
        base._DeActivate();
        SkillInstance.startProcessEnemyRoundEvent -= StartProcessEnemyFunc;
    }

    protected override void _FreezeAction()
    {
        for (var i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // This outcome is the key passed to SetTrue, and the same key is passed to SetFalse
            // when unfreezing.
            Labyrinth.LevelPlayerMonster[i].freezeCDCountDown.SetTrue(this);
        }        
    }

    protected override void _UnFreezeAction()
    {
        for (var i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            Labyrinth.LevelPlayerMonster[i].freezeCDCountDown.SetFalse(this);
        }
    }

    private void StartProcessEnemyFunc()
    {
        if (_isContagious)
        {
            InfectAll();
        }
    }
}

public class SO_PlayerAttackZeroBombBoss : SO_HaveErasedBombGemBoss
{
    public SO_PlayerAttackZeroBombBoss()
    {

    }

    protected override void _FreezeAction()
    {
        SkillInstance.performPlayerAttack2Event += PerformPlayerAttack2Func;
    }

    protected override void _UnFreezeAction()
    {
        SkillInstance.performPlayerAttack2Event -= PerformPlayerAttack2Func;
    }

    /// <summary>
    /// On each player attack, monsters with aim power above 0.1 have it set to 0 and JumpDigital
    /// called; those already at or below 0.1 are left alone.
    /// </summary>
    private void PerformPlayerAttack2Func()
    {
        for (var i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower = 0f;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
            }
        }
    }
}

public class SO_FreezeBombBoss : SO_HaveErasedBombGemBoss
{
    public SO_FreezeBombBoss()
    {
    }

    /// <summary>
    /// Both hooks are empty, so this outcome changes nothing beyond the base class's bomb counting.
    /// </summary>
    protected override void _FreezeAction()
    {

    }

    protected override void _UnFreezeAction()
    {

    }

    private void _Freeze()
    {
        bossSkill.UpdateNumGemWithBomb();
        var tmpList = ArrayLib.Extract<PuzzleGem>(bossSkill.gemWithBomb, 0, bossSkill.gemWithBombCounter);
        for (var i = 0; i < tmpList.Length; i++)
        {
        }
    }
}

public class SO_GemCannotBeChangedBombBoss : SO_HaveErasedBombGemBoss
{
    public SO_GemCannotBeChangedBombBoss()
    {
    }

    protected override void _Activate()
    {
        base._Activate();
        if (bossSkill == null) { return; }
        SkillInstance.useSkillEvent += UseSkillFunc;
    }

    protected override void _DeActivate()
    {
        base._DeActivate();
        SkillInstance.useSkillEvent -= UseSkillFunc;
        for (var i = 0; i < Puzzle.allPuzzleGems.Length; i++)
        {
            Puzzle.allPuzzleGems[i].cannotBeChangedBySkill.SetFalse(this);
        }
    }

    protected void UseSkillFunc(ActiveSkill activeSkill)
    {
        // Every lock from this outcome is cleared first, then set again only on gems holding bombs
        // now, so gems whose bombs are gone become changeable.
        for (var i = 0; i < Puzzle.allPuzzleGems.Length; i++)
        {
            Puzzle.allPuzzleGems[i].cannotBeChangedBySkill.SetFalse(this);
        }
        bossSkill.UpdateNumGemWithBomb();
        for (var i = 0; i < bossSkill.gemWithBombCounter; i++)
        {
            bossSkill.gemWithBomb[i].cannotBeChangedBySkill.SetTrue(this);
        }
    }
}

public class SO_DamagePlayerBombBoss : SO_HaveErasedBombGemBoss
{
    public SO_DamagePlayerBombBoss()
    {
        
    }

    protected override void _FreezeAction()
    {
        SkillInstance.startProcessEnemyRoundEvent += StartProcessEnemyFunc;
    }

    protected override void _UnFreezeAction()
    {
        SkillInstance.startProcessEnemyRoundEvent -= StartProcessEnemyFunc;
    }

    private void StartProcessEnemyFunc()
    {
        // Each bomb counts 10% of max HP, capped at 100%: 3 bombs give 0.3, 12 bombs give 1.2
        // clamped to 1; the negated amount is passed to MinusPlayerHP.
        var amt = numOfBombGemThisRound * 0.1f;
        if (amt > 1f) { amt = 1f; }

        Labyrinth.instance.MinusPlayerHP(-amt * PlayerData.mMaxHP, false, false);
    }
}

public class SO_HealBossBombBoss : SO_HaveErasedBombGemBoss
{
    private float _healPercent;

    public SO_HealBossBombBoss(float healPercent)
    {
        _healPercent = healPercent;
    }

    protected override void _FreezeAction()
    {
        SkillInstance.startProcessEnemyRoundEvent += StartProcessEnemyFunc;
    }

    protected override void _UnFreezeAction()
    {
        SkillInstance.startProcessEnemyRoundEvent -= StartProcessEnemyFunc;
    }

    /// <summary>
    /// Each enemy round while bombs remain heals _healPercent of max HP: 0.05 with 2000 max HP
    /// heals 100.
    /// </summary>
    private void StartProcessEnemyFunc()
    {
        _enemyInstance.Heal(_healPercent * _enemyInstance.mData.mMaxHP);
    }
}
