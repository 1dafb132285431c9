/*
 * Passive skill that counts the gems eaten in combos during a round. On the player attack, it
 * multiplies the aim power of every player monster whose element was erased this round by that
 * count times _eachGemUp. Reset clears the count at the end of each whole round.
 */
using UnityEngine;

public class AddSpecificDamageByGemCount : PassiveSkill2
{

    private int _element;
    private float _damagePercent;

	readonly float _eachGemUp;
    private int gemCount=0;

    private PlayerMonsterInstance _caster;
	
	public AddSpecificDamageByGemCount(float eachGemUp)
	{
		_eachGemUp = eachGemUp;
		groupId = GroupId.AddSpecificDamageByGemCount;
	}

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        
        _caster = caster;
        SkillInstance.eatComboEvent += EffectForEffectGem;
        SkillInstance.endWholeRoundEvent += Reset;
    }
    private void EffectForEffectGem(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // Adds each combo's eaten count, so several combos in one round accumulate.
        gemCount += numEaten;
    }

    private void Reset()
    {

        // Reset sets the count back to 0.
        gemCount = 0;

    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        
        SkillInstance.eatComboEvent -= EffectForEffectGem;
        SkillInstance.endWholeRoundEvent -= Reset;
    }
    private void PerformPlayerAttackFunc()
    {
        bool hadPlayerAttacked = false;
        for (int z = 0; z < Labyrinth.LevelPlayerMonster.Count; ++z)
        {
            if (Puzzle.haveErasedEachRound[Labyrinth.LevelPlayerMonster[z].mData.mElement])
            {
                // Example: 12 gems with _eachGemUp 0.1 turn aim power 5 into 6.
                Labyrinth.LevelPlayerMonster[z].mData.mAimPower = Labyrinth.LevelPlayerMonster[z].mData.mAimPower * gemCount * _eachGemUp;
                Labyrinth.LevelPlayerMonster[z].JumpDigital();
                hadPlayerAttacked = true;
            }
        }
        if (hadPlayerAttacked == true)
        {
            // Sound, attack delay and UsePassiveSkill run once per attack, however many monsters
            // were boosted.
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true);

            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }
}
