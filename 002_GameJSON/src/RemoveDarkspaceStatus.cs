/*
 * While active, switches the puzzle gem materials to monsterDieShader and reapplies it every enemy
 * round. It also registers a puzzle-time change that adds extendTime. When the last living holder
 * ends, it registers a matching deduction and, if a dark space effect is active, restores the grey
 * shader. Save and the int[] constructor store both float values scaled by 100.
 */
using System.Linq;
using UnityEngine;
using OBDEZA;

public class RemoveDarkspaceStatus : EnemyStatus
{
    private float damagePercent;
    private float extendTime;
    public RemoveDarkspaceStatus(PlayerMonsterInstance playerMonsterInstance, int id, int totalRound, float extendTime = 0, float damagePercent = 1)
        : base()
    {
        this._playerMonsterInstance = playerMonsterInstance;
        this.turnLeft = totalRound;
        this.id = id;
        this.extendTime = extendTime;
        this.damagePercent = damagePercent;
    }

    /// <summary>
    /// C# evaluates arguments left to right, so the values are read as owner index, id, turns,
    /// extendTime/100 and damagePercent/100. This matches Save's order after its skill id.
    /// </summary>
    public RemoveDarkspaceStatus(int[] saveArray, ref int saveArrayCounter)
        : this(Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]],
        saveArray[saveArrayCounter++],
        saveArray[saveArrayCounter++],
        saveArray[saveArrayCounter++] / 100f,
        saveArray[saveArrayCounter++] / 100f)
    {
    }

    public override void Activate(EnemyInstance enemyInstance)
    {
        iconIndex = IconIndex.ICON199;
        grouping = new int[] { 294 };
        
        // The same five materials and renderers are switched here, reset each enemy round, and set
        // back to grey in DeActivate.
        MaterialLib.puzzleMat.shader = ShaderLib.monsterDieShader;
        MaterialLib.puzzleAlpha35Mat.shader = ShaderLib.monsterDieShader;
        MaterialLib.puzzleAlpha20Mat.shader = ShaderLib.monsterDieShader;
        Puzzle.gemAnimationFake1.myR.material.shader = ShaderLib.monsterDieShader;
        Puzzle.fakeCurrentGem.myR.material.shader = ShaderLib.monsterDieShader;

        // The time extension is registered only when the check finds no battle-zone enemy holding
        // a status with this id.
        if (Labyrinth.BattleZoneEnemy.Where(e => e.HaveStatus(id)).Count() == 0)
        {
            Puzzle.AddChangePuzzleTimeFunc(AddTimeFunc, -99);
        }
    }

    public override void DeActivate()
    {
        // A count of exactly 1 treats this as the last living holder. Only then is the extension
        // taken back and the grey shader restored.
        var allSpecialSeen = Labyrinth.BattleZoneEnemy.Where(e => e.HaveStatus(id) && !e.isDead).ToList();
        if (allSpecialSeen.Count == 1)
        {
            Puzzle.AddChangePuzzleTimeFunc(DeductTimeFunc, -99);

            // The grey shader comes back only when DarkSpaceEA reports an active dark space.
            // Otherwise the materials keep monsterDieShader.
            if (DarkSpaceEA.mHaveDarkSpaceEA.isTrue)
            {
                MaterialLib.puzzleMat.shader = ShaderLib.instance.greyShader;
                MaterialLib.puzzleAlpha35Mat.shader = ShaderLib.instance.greyShader;
                MaterialLib.puzzleAlpha20Mat.shader = ShaderLib.instance.greyShader;
                Puzzle.gemAnimationFake1.myR.material.shader = ShaderLib.instance.greyShader;
                Puzzle.fakeCurrentGem.myR.material.shader = ShaderLib.instance.greyShader;
            }
        }
    }

    void AddTimeFunc()
    {
        // Adds extendTime to the puzzle time-bar countdown. DeductTimeFunc subtracts the same
        // amount.
        Puzzle.protectedData.timeBarCountDownTime += extendTime;
    }

    void DeductTimeFunc()
    {
        Puzzle.protectedData.timeBarCountDownTime -= extendTime;
    }

    public override void FunctionCalledEachEnemyRound(EnemyInstance enemyInstance, ref float delayTime)
    {
        // Raises the caller's delay to at least 0.5 seconds and leaves longer delays as they are.
        if (delayTime <= 0.5f)
        {
            delayTime = 0.5f;
        }
        // Reapplies monsterDieShader each enemy round, undoing any other shader set on these
        // materials meanwhile.
        MaterialLib.puzzleMat.shader = ShaderLib.monsterDieShader;
        MaterialLib.puzzleAlpha35Mat.shader = ShaderLib.monsterDieShader;
        MaterialLib.puzzleAlpha20Mat.shader = ShaderLib.monsterDieShader;
        Puzzle.gemAnimationFake1.myR.material.shader = ShaderLib.monsterDieShader;
        Puzzle.fakeCurrentGem.myR.material.shader = ShaderLib.monsterDieShader;        
    }

    public override EnemyStatus New()
    {
        return new RemoveDarkspaceStatus(_playerMonsterInstance, id, turnLeft,extendTime, this.damagePercent);
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = (int)EnemyStatusSkillID.REMOVE_DARKSPACE;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = this.turnLeft;
        // Both floats are truncated to hundredths, so an extendTime of 1.5 is saved as 150.
        saveArray[saveArrayCounter++] = (int)(this.extendTime * 100);
        saveArray[saveArrayCounter++] = (int)(this.damagePercent * 100);
    }
}
