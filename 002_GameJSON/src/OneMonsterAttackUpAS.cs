/// <summary>
/// Two skills focus a round's attack on one monster through OneMonsterAttackUpStatus:
/// OneRandomMonsterAttackUpAS targets a randomly drawn team member, and OneMonsterAttackUpAS
/// targets the caster. The status hooks an attack event, multiplies the target's aim power, and
/// zeroes every other monster's aim power while marking those monsters blocked for the round. Save
/// and the int-array constructor use the same field order after Save's leading value.
/// </summary>
public class OneRandomMonsterAttackUpAS : PlayerStatusActiveSkill
{
    private float _increasePercent;

    public OneRandomMonsterAttackUpAS(float increasePercent, int numOfTurn, int id)
    {
        _numOfTurn = numOfTurn;
        _id = id;
        _grouping = new int[] { 76 };
        _increasePercent = increasePercent;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
        
        // The target is the monster at the index drawn by RandLib.Range(0, Count); the
        // playerMonsterInstance passed in is not used.
        SkillInstance.lab.AddStatus(new OneMonsterAttackUpStatus(_increasePercent, _numOfTurn, _id, Labyrinth.LevelPlayerMonster[RandLib.Range(0, Labyrinth.LevelPlayerMonster.Count)]));
    }
}

public class OneMonsterAttackUpAS : PlayerStatusActiveSkill
{
    private float _increasePercent;

    public OneMonsterAttackUpAS(float increasePercent, int numOfTurn, int id)
    {
        _numOfTurn = numOfTurn;
        _id = id;
        _grouping = new int[] { 76 };
        _increasePercent = increasePercent;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));

        SkillInstance.lab.AddStatus(new OneMonsterAttackUpStatus(_increasePercent, _numOfTurn, _id, playerMonsterInstance));
    }
}

public class OneMonsterAttackUpStatus : PlayerStatus
{
    float _increasePercent;

    public OneMonsterAttackUpStatus(float increasePercent, int numOfTurn, int id, PlayerMonsterInstance playerMonsterInstance)
    {
        this.turnLeft = numOfTurn;
        this.id = id;
        _increasePercent = increasePercent;
        _playerMonsterInstance = playerMonsterInstance;
    }

    public OneMonsterAttackUpStatus(int[] saveArray, ref int saveArrayCounter)
    {
        // These are the four values Save writes after its leading 64, in the same order, with the
        // percent stored as hundredths.
        _increasePercent = saveArray[saveArrayCounter++] / 100f;
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
    }

    public override void Activate()
    {
        iconIndex = IconIndex.ICON027;
        grouping = new int[] { 76 };

        // In coop mode the boost runs on performPlayerAttackAfterSync1Event instead of
        // performPlayerAttackEvent.
        if (Game.runtimeData.isCoopMode == true)
        {
            SkillInstance.performPlayerAttackAfterSync1Event += PerformPlayerAttackFunc;
        }
        else
        {
            SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        }
    }

    public override void DeActivate()
    {
        // Both events are unhooked because the status does not record which one it used; removing
        // a handler that was never added does nothing.
        SkillInstance.performPlayerAttackAfterSync1Event -= PerformPlayerAttackFunc;
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }

    private void PerformPlayerAttackFunc()
    {
        // For example, an _increasePercent of 3 turns a target aim power of 200 into 600. A target
        // at 0.1 or below is left unchanged, but the others are still zeroed.
        if (_playerMonsterInstance.mData.mAimPower > 0.1f)
        {
            _playerMonsterInstance.mData.mAimPower *= _increasePercent;
            _playerMonsterInstance.JumpDigital();
        }
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i] != _playerMonsterInstance)
            {
                // Every other monster loses its attack this round whether or not the target
                // attacks.
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= 0;
                Labyrinth.LevelPlayerMonster[i].blockAttackThisRound = true;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
            }
        }
        // This is set on every call, even when nothing was boosted.
        Labyrinth.delayPlayerAttack = true;
    }

	public override void Save (int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = 64;

        saveArray[saveArrayCounter++] = (int)(_increasePercent*100);

		saveArray[saveArrayCounter++] = turnLeft;
		
		saveArray[saveArrayCounter++] = id;
		
		saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
	}
}
