/// <summary>
/// Holds back each round's player damage and healing, then releases the stored totals on the
/// status's last turn. Activate subscribes two handlers to SkillInstance events and DeActivate
/// unsubscribes them. The attack-3 handler adds up the aimed amounts, and the attack-1 handler adds
/// them back. Save and the array constructor use the same field order.
/// </summary>
public class AccumulateAttackToNextRoundASStatus : PlayerStatus
{
    /// <summary>
    /// One slot per entry of Labyrinth.LevelPlayerMonster, using the same indexes. It is sized from
    /// that list's count when the object is built, so the list must already be filled.
    /// </summary>
    private int[] accumulatedDamage;
    private int accumulatedHeal;
    public AccumulateAttackToNextRoundASStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id)
    {
        this._playerMonsterInstance = playerMonsterInstance;
        this.turnLeft = numOfTurn;
        this.id = id;
        accumulatedDamage = new int[Labyrinth.LevelPlayerMonster.Count];
    }
    public AccumulateAttackToNextRoundASStatus(int[] saveArray, ref int saveArrayCounter)
    {
        // Reads the fields in the order Save writes them, but skips the leading 34 Save writes, so
        // that tag must already have been read.
        this._playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        this.turnLeft = saveArray[saveArrayCounter++];
        this.id = saveArray[saveArrayCounter++];
        accumulatedDamage = new int[Labyrinth.LevelPlayerMonster.Count];
        // The loop length comes from the current monster list, so loading only lines up if the
        // list has the same count as when the data was saved.
        for (int i = 0; i < accumulatedDamage.Length; i++)
            accumulatedDamage[i] = saveArray[saveArrayCounter++];
        this.accumulatedHeal = saveArray[saveArrayCounter++];
    }
    public override void Activate()
    {
        this.iconIndex = IconIndex.ICON021;
        this.grouping = new int[] { 24 };
        SkillInstance.performPlayerAttack1Event += PerformPlayerAttack1Func;
        SkillInstance.performPlayerAttack3Event += PerformPlayerAttack3Func;
    }
    public override void DeActivate()
    {
        SkillInstance.performPlayerAttack1Event -= PerformPlayerAttack1Func;
        SkillInstance.performPlayerAttack3Event -= PerformPlayerAttack3Func;
    }
    public void PerformPlayerAttack1Func()
    {
        if (this.turnLeft == 1)   //當回合結束時將累積的傷害打出去
        {
            for (int i = 0; i < accumulatedDamage.Length; i++)
            {
                Labyrinth.LevelPlayerMonster[i].mText.myR.enabled = true;
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower += accumulatedDamage[i];
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
            }
            Labyrinth.playerHealingDisplayHandler.GetHeal(accumulatedHeal, false, false, false);
            Labyrinth.delayPlayerAttack = true;
        }
    }
    public void PerformPlayerAttack3Func()
    {
        if (this.turnLeft >= 1) //將當回合要打出的傷害與治療量存起來
        {
            for (int i = 0; i < accumulatedDamage.Length; i++)
                accumulatedDamage[i] += (int)Labyrinth.LevelPlayerMonster[i].mData.mAimPower;
            accumulatedHeal += (int)Labyrinth.playerHealingDisplayHandler.aimDisplay;
        }
    }
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // This 34 goes ahead of the fields, and the array constructor does not read it back.
        saveArray[saveArrayCounter++] = 34;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        for (int i = 0; i < accumulatedDamage.Length; i++)
            saveArray[saveArrayCounter++] = accumulatedDamage[i];
        saveArray[saveArrayCounter++] = accumulatedHeal;
    }
}
