/*
 * Active skill that spends part of the player's HP and plays a particle effect that follows the HP
 * bar's loss sprite until the drop catches up. Optionally, the HP lost is added as attack to
 * monsters chosen by get type and args. This goes through PlayerData.managedAttributeChange with
 * two delegates, and the bonus is removed at the end of a whole round once the player has moved.
 * Save and Load keep the bonus flag, the amount and the caster so the bonus can be restored.
 */
using UnityEngine;
using System.Collections.Generic;

public class HurtPlayerAS : ActiveSkill
{
    private float _consumeHPPercent;
    private float _toHP;
    private float _oldHPPercent;
    private GameObject RoundLimitDeadEffect;
    private FloatInterface _consumeHPPercentwithFI;
    private bool _addLostHpToAttack;
    private bool _addedToAttack;
    private float _damage;
    private PlayerMonsterGetType _playerMonsterGetType;
    private int[] _args;
    private PlayerMonsterInstance[] avaiableInstance;
    private PlayerMonsterInstance _caster;
    public HurtPlayerAS(float consumeHPPercent, float toHP = 0f, FloatInterface consumeHPPercentwithFI = null, bool addLostHpToAttack = false, PlayerMonsterGetType playerMonsterGetType = PlayerMonsterGetType.NONE, int[] args = null)
    {
        extraSkillIcon = 131113;
        _consumeHPPercent = consumeHPPercent;
        _toHP = toHP;
        _consumeHPPercentwithFI = consumeHPPercentwithFI;
        _addLostHpToAttack = addLostHpToAttack;
        _playerMonsterGetType = playerMonsterGetType;
        _args = args;
    }

    /// <summary>
    /// 玩家有至少2點hp 就可以用
    /// </summary>
    /// <returns></returns>
    public override bool CheckCanUse()
    {
        if (PlayerData.mCurrentHP < 2f)
            return false;
        else
            return true;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        _addedToAttack = false;
        _caster = playerMonster;
        _damage = 0f;
        float consumeAmonut;
		// The amount is negative, and the first matching rule wins: FloatInterface percent, then
		// target HP, then fixed percent. Example at 1000 HP: percent 0.3 gives -300, and _toHP 200
		// gives -800.
		if (_consumeHPPercentwithFI != null) {
            consumeAmonut = -_consumeHPPercentwithFI.Value * PlayerData.mCurrentHP;
		} else if (_toHP > 0f) {
			consumeAmonut = -(PlayerData.mCurrentHP - _toHP);
		} else {
			consumeAmonut = -_consumeHPPercent * PlayerData.mCurrentHP;
		}

        // This is the HP fraction left after the loss: 1000 HP minus 300 with a max of 2000 gives
        // 0.35. The effect update uses it to decide when to stop.
        _oldHPPercent = (PlayerData.mCurrentHP + consumeAmonut) / PlayerData.mMaxHP;
        // Stored negative. ActivateAttackDelegate negates it, so a loss of 300 adds 300 attack.
        _damage = consumeAmonut;

        if (_addLostHpToAttack)
            PlayerData.managedAttributeChange.Activate(ActivateAttackDelegate, DeactivateAttackDelegate, -99, this);

        Labyrinth.instance.MinusPlayerHP(consumeAmonut, false, true);
        // Spawned at the right edge of the loss sprite and parented to it. The 3-second Destroy
        // below removes it even if the stop test in the update never passes.
        RoundLimitDeadEffect = Object.Instantiate(Resources.Load("RoundLimitDeadEffect"), new Vector3(Labyrinth.newHPBar.loss_9SpriteR.transform.position.x + Labyrinth.newHPBar.loss_9SpriteR.bounds.size.x, Labyrinth.newHPBar.loss_9SpriteR.transform.position.y, Labyrinth.newHPBar.loss_9SpriteR.transform.position.z - 12), Quaternion.Euler(0f, 90f, 270f)) as GameObject;
        RoundLimitDeadEffect.transform.parent = Labyrinth.newHPBar.loss_9SpriteR.transform;

        UpdateControl.myEvent += RoundLimitDeadEffectUpdate;
        Object.Destroy(RoundLimitDeadEffect, 3f);

        RestoreGameplay.SaveGame();
    }

    private void BeforeEndWholeRoundFunc()
    {
		// The bonus survives round ends until the puzzle records a move.
		if (Puzzle.protectedData.haveMoved && _addLostHpToAttack)
        {
            PlayerData.managedAttributeChange.DeActivate(this);
        }
    }
    private void ActivateAttackDelegate()
    {
        // The selected monsters are kept so DeactivateAttackDelegate removes the bonus from the
        // same ones. _addedToAttack stays false when none are selected.
        avaiableInstance = SkillInstance.GetPlayerMonstersByType(_playerMonsterGetType, _args, _caster);
        for (int i = 0; i < avaiableInstance.Length; i++)
        {
            avaiableInstance[i].mData.mAttackManager.Add(-1f * _damage, this);
            _addedToAttack = true;
        }
        SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
    }
    private void DeactivateAttackDelegate()
    {
        if (_addLostHpToAttack)
        {
            for (int i = 0; i < avaiableInstance.Length; i++)
                avaiableInstance[i].mData.mAttackManager.Remove(this);
            SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
            _addedToAttack = false;

            RestoreGameplay.SaveGame();
        }
    }
    private void RoundLimitDeadEffectUpdate()
    {
        // A destroyed Unity object compares equal to null, so the handler unsubscribes itself
        // after the timed Destroy.
        if (RoundLimitDeadEffect == null)
        {
            UpdateControl.myEvent -= RoundLimitDeadEffectUpdate;
        }
        else
        {
            RoundLimitDeadEffect.transform.position = Labyrinth.newHPBar.loss_9SpriteR.transform.position - (new Vector3(Labyrinth.newHPBar.loss_9SpriteR.bounds.size.x + 0.13f,
            0.05f, 12));
            // Stops once the loss sprite's width, minus 0.1, reaches the lost share of the HP
            // sprite. With _oldHPPercent 0.35 that threshold is 55% of the HP sprite width.
            if (Labyrinth.newHPBar.loss_9SpriteR.bounds.size.x - 0.1f >= Labyrinth.newHPBar.hp_9SprtieR.bounds.size.x * (1 - _oldHPPercent - 0.1f))
            {
                RoundLimitDeadEffect.GetComponent<ParticleSystem>().Stop();
                UpdateControl.myEvent -= RoundLimitDeadEffectUpdate;
                Object.Destroy(RoundLimitDeadEffect, 2f);
                RoundLimitDeadEffect = null;
            }
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = _addedToAttack ? 1 : 0;
        // The cast truncates toward zero, so a fractional loss comes back as a whole number after
        // Load.
        saveArray[saveArrayCounter++] = (int)_damage;
        if (_caster != null)
        {
            saveArray[saveArrayCounter++] = _caster.arrayIndex;
        }
        else
        {
            saveArray[saveArrayCounter++] = -1;
        }
    }
    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        _addedToAttack = saveArray[saveArrayCounter++] == 1 ? true : false;
        _damage = saveArray[saveArrayCounter++];
        int casterIndex = saveArray[saveArrayCounter++];
        // Reapplies the attack bonus and the round-end hook through managedAttributeChange.
        if (_addedToAttack && casterIndex != -1)
        {
            // The caster is resolved by saved arrayIndex, so LevelPlayerMonster must already be
            // filled. _addLostHpToAttack still comes from the constructor, not from the save.
            _caster = Labyrinth.LevelPlayerMonster[casterIndex];
            PlayerData.managedAttributeChange.Activate(ActivateAttackDelegate, DeactivateAttackDelegate, -99, this);
        }
    }
}
