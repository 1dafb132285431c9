/*
 * A toggle that, while on, sets each team member's attack to zero and adds that attack times a
 * multiplier to recover. These changes are managed attribute changes registered at priority 2.
 * When built with isRecoverAttack, it also watches HP changes. Healing that would overshoot max HP
 * sends the overflow as a magic ball to every enemy whose predicted HP is above zero, and
 * PlayEffect lands the hit as the ball's end function. Round-end and GUI blocks are raised per
 * ball and released in PlayEffect.
 */
using System;
using System.Collections.Generic;
using OBDEZA;
using UnityEngine;

public class ZeroAttackAddRecoverOnOffAS : OnOffActiveSkill
{
    private MFloatParam _multiplier = new MFloatParam();
	private MFloatParam _recoverAttackMultiplier = new MFloatParam();
    /// <summary>
    /// Time the last hit effect was spawned, used to limit spawns to one per 0.25 seconds.
    /// </summary>
    private float lastInitTime;
	private MBoolParam _isRecoverAttack = new MBoolParam (false);
	private MBoolParam _considerOtherSkill = new MBoolParam (false);
	private List<float> _magnitude = new List<float> ();

	public ZeroAttackAddRecoverOnOffAS (float multiplier, bool isRecoverAttack, float recoverAttackMultiplier = 1, bool considerOtherSkill = true) 
		:base(PlayerMonsterGetType.WHOLE_TEAM,null)
	{
		activeSkillType = 1;
        this._multiplier.Value = multiplier;
		this._isRecoverAttack.Value = isRecoverAttack;
		this._recoverAttackMultiplier.Value=recoverAttackMultiplier;
		this._considerOtherSkill.Value=considerOtherSkill;
		onOffASGroup = OnOffASGroup.ZeroRecoverAddAttackOnOffAS;
		onIconIndex = IconIndex.ICON391;
	}
	
	public override bool CheckCanUse ()
	{
		return base.CheckCanUse ();
	}

	protected override void ActivateToOn (PlayerMonsterInstance playerMonster)
	{
        PlayerData.managedAttributeChange.Activate(ActivateToOnDelegate, ActivateToOffDelegate, 2, this);//apply power have higher priority
		if (this._isRecoverAttack.Value == true) {
			SkillInstance.getAlterPlayerHPEvent+=GetAlterPlayerHPFunc;
		}
	}

	protected override void ActivateToOff ()
	{
        PlayerData.managedAttributeChange.DeActivate(this);
		// Unsubscribes even when isRecoverAttack was false; removing a handler that was never
		// added has no effect.
		SkillInstance.getAlterPlayerHPEvent-=GetAlterPlayerHPFunc;
	}	private void ActivateToOnDelegate()
    {
		// Attack is read ignoring absolute overrides before the absolute is set to 0, so the
		// captured value is the attack the zero replaces. Example: attack 2000 with multiplier 0.5
		// gives 0 attack and +1000 recover.
		MFloatParam[] preCalAttack = new MFloatParam[Labyrinth.LevelPlayerMonster.Count];
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) 
		{
			preCalAttack[i] = new MFloatParam ();
			preCalAttack [i].Value = Labyrinth.LevelPlayerMonster [i].mData.mAttackManager.GetIgnoringAbsValKeyValue ();

			Labyrinth.LevelPlayerMonster [i].mData.mAttackManager.SetAbs(0, 1, this);
            Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Add(preCalAttack[i].Value * _multiplier.Value, this);
		}
    }

    private void ActivateToOffDelegate()
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // Both changes are removed using this instance as the key, matching how they were
            // added.
            Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Remove(this);
            Labyrinth.LevelPlayerMonster[i].mData.mAttackManager.Remove(this);
        }
    }

	void GetAlterPlayerHPFunc (float magnitude)
	{
		// The 0.99 margin ignores overshoot under one point, but the overflow is computed without
		// it. At 4800 of 5000 HP, a heal of 700 sends 500 times _recoverAttackMultiplier to each
		// living enemy.
		if (magnitude + PlayerData.mCurrentHP > PlayerData.mMaxHP + 0.99f)
        {
            MagicBall tempRayp;
            for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
            {
                if (Labyrinth.BattleZoneEnemy[i].predictHP > 0)
                {
                    if (Time.time - lastInitTime > 0.25f)
                    {
                        GameObject GO = UnityEngine.Object.Instantiate(BriviriaParticleBank.instance.HitEffectForPlayer, new Vector3(0.2f, Labyrinth.oHPBarPos.y, -3.7f), Quaternion.identity) as GameObject;
                        UnityEngine.Object.Destroy(GO, 0.5f + 0.105f);
                        lastInitTime = Time.time;
                    }
                    tempRayp = BriviriaParticleBank.instance.GetMagicBall(6);
                    tempRayp.InitForUnDeadBoss(GUILib.cameraPosToGUICameraPos(Labyrinth.BattleZoneEnemy[i].effectPos), Labyrinth.newHPBar.heartIconT.position, 0.35f, true, 1);

                    if (Puzzle.duringPuzzleRound)
                    {
                        // Each ball holds one count of this block until PlayEffect releases it.
                        Labyrinth.blockEndWholeRoundCounter++;
                    }
                    else
                    {
                        GUILibObject.DisableGUIButton();//prevent playerdie appear
                    }

                    tempRayp.theFunction = PlayEffect;
                    tempRayp.theValuePassedToEndFunction = new AttackObj((magnitude + PlayerData.mCurrentHP - PlayerData.mMaxHP) * _recoverAttackMultiplier.Value, Labyrinth.BattleZoneEnemy[i]);

                    if (Puzzle.duringPlayerRound)// to prevent player hit too fast and thus attack animation play too fast => animation lock couroutine got too many repeat
                    {
                        // The flag on the AttackObj lets PlayEffect release this counter only for
                        // balls that raised it.
                        Labyrinth.blockEndPlayerRoundCounter++;
                        ((AttackObj)tempRayp.theValuePassedToEndFunction).addedBlockPlayerRoundCounter = true;
                    }
                }
            }
        }
	}

    public void PlayEffect(object j)
    {
        AttackObj attackObj = (AttackObj)(j);
        EnemyInstance target = attackObj.enemyInstance;
        float attackValue = attackObj.attackValue;

        // Without _considerOtherSkill, the raw value is dealt through Hurt2 and predicted.
        // Otherwise the prediction uses whatever Hurt returns.
        if(_considerOtherSkill.Value == false)
        {
            target.Hurt2(attackValue, attackValue, 0, BriviriaParticleBank.instance.physicEffect_go, true);
            Labyrinth.DoSingleAttackPredit(attackValue, target);
        }
        else
        {
            Labyrinth.DoSingleAttackPredit(target.Hurt(attackValue), target);
        }

        AudioController.sfx.Play(Sound1.instance.middleAttackEffect[1], true, false);

        if (attackObj.addedBlockPlayerRoundCounter)
        {
            Labyrinth.blockEndPlayerRoundCounter--;
        }

        // Outside the puzzle round, the buttons come back unless this hit left the only enemy at
        // zero HP.
        if (Puzzle.duringPuzzleRound)
        {
            Labyrinth.blockEndWholeRoundCounter--;
        }
        else if (target.mData.mCurrentHP > 0 || Labyrinth.BattleZoneEnemy.Count > 1 || ((Labyrinth.BattleZoneEnemy.Count == 1) && (Labyrinth.BattleZoneEnemy[0] != target)))
        {
            GUILibObject.EnableGUIButton();//prevent playerdie appear, only prevent move right now
        }

        // A target marked to die is finished here with its Die coroutine.
        if (target.waitingToDie)
        {
            CoroutineControl.instance.StartCoroutine(target.Die(1));
        }
    }

    /// <summary>
    /// Payload carried by the magic ball to PlayEffect: the overflow value, the target and whether
    /// the player-round block was raised.
    /// </summary>
    public class AttackObj
    {
        public float attackValue;
        public bool addedBlockPlayerRoundCounter = false;
        public EnemyInstance enemyInstance;
        public AttackObj(float attackValue, EnemyInstance enemyInstance)
        {
            this.attackValue = attackValue;
            this.enemyInstance = enemyInstance;
        }
    }
}
