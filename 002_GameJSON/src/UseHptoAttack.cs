/*
 * Attack skill that trades part of the player's current HP for damage to all enemies, then blocks
 * healing for a number of turns. CheckCanUse refuses when current HP is below 2. Activate plays an
 * effect and lowers HP by a share of current HP. It then damages all enemies from max HP, doubled
 * against a lone enemy, and adds CannotRecoverStatus if its grouping is allowed. That status
 * raises blockHealCounter and zeroes every positive HP change that is not forced, until DeActivate
 * undoes both.
 */
using UnityEngine;

public class UseHptoAttack:PlayerStatusActiveSkill{
    float _damgeUpPercent;
    float _hpPercent;
    bool _considerDefence;

    public UseHptoAttack(int numOfTurn,float damgeUpPercent,float hpPercent,bool considerDefence,int id){
        isAttackSkill   = true;
        _grouping       = new int[]{(int)SkillGrouping.USE_HP_TO_ATTACK};
        _numOfTurn      = numOfTurn;
        _damgeUpPercent = damgeUpPercent;
        _hpPercent      = hpPercent;
        _considerDefence= considerDefence;
        _id             = id;
    }


    public override bool CheckCanUse(){
        if(PlayerData.mCurrentHP<2)
            return false;
        else
            return true;

    }

    public override  void  Activate(PlayerMonsterInstance playerMonster){
        SkillInstance.skillEffect.largeEffect (playerMonster.mData.mElement, playerMonster.mData.mElement);
        // Passes the negated product. With _hpPercent 0.5 and current HP 1000, the argument is
        // -500.
        Labyrinth.instance.MinusPlayerHP (-_hpPercent*PlayerData.mCurrentHP);

        // With max HP 2000 and _damgeUpPercent 1.5, 6000 is passed when one enemy is present and
        // 3000 otherwise. Damage uses max HP, so the HP cost above does not lower it.
        if(Labyrinth.BattleZoneEnemy.Count == 1){
            SkillInstance.lab.DamageAllEnemy(PlayerData.mMaxHP*_damgeUpPercent*2,0,playerMonster,_considerDefence);
        }else{
            SkillInstance.lab.DamageAllEnemy(PlayerData.mMaxHP*_damgeUpPercent,0,playerMonster,_considerDefence);

        }

        // The damage is dealt even when the grouping check blocks the status.
        if(Status.CanUseThisPlayerStatus(_grouping)){
            SkillInstance.lab.AddStatus(new CannotRecoverStatus(playerMonster,_numOfTurn,_id));
        }


    }
}

public class CannotRecoverStatus : PlayerStatus
{

    public CannotRecoverStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn,int id)
    {
        _playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
		this.id = id;
    }


	public CannotRecoverStatus(int[] saveArray,ref int saveArrayCounter){
		_playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		turnLeft               = saveArray[saveArrayCounter++];
		this.id                = saveArray[saveArrayCounter++];
	}


    public override void Activate()
    {
		// Paired with the decrement in DeActivate, so every activation must be followed by exactly
		// one DeActivate to keep the counter balanced.
		Labyrinth.blockHealCounter++;
        iconIndex = IconIndex.ICON019;
        grouping= new int[]{(int)SkillGrouping.USE_HP_TO_ATTACK};
		SkillInstance.alterPlayerHPEvent += this.StopRecover;
    }

    public override void DeActivate()
    {
		Labyrinth.blockHealCounter--;
		SkillInstance.alterPlayerHPEvent -= this.StopRecover;
    }

    /// <summary>
    /// magnitude is changed in place. A +200 heal becomes 0 and ends the healing display, while a
    /// -200 change passes through unchanged.
    /// </summary>
    void StopRecover(ref float magnitude,bool forceHeal){
        if (forceHeal) return;
        if(magnitude>0){
            magnitude = 0;
            Labyrinth.playerHealingDisplayHandler.EndDisplay(null);
			Labyrinth.instance.HpERcoverEffectStop();
        }
    }


		
	public override void Save (int[] saveArray,ref int saveArrayCounter)
	{
		// Layout: type tag, player index, turnLeft, id, matching the restore constructor.
		saveArray [saveArrayCounter++] = (int)PlayerStatus.PlayerStatusName.CANNOT_RECOVER_STATUS;

		saveArray [saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
		saveArray [saveArrayCounter++] = turnLeft;
		saveArray [saveArrayCounter++] = id;
	}



}
