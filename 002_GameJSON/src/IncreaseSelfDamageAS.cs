/*
 * Active skill that plays the basic skill sound and gives the user an IncreaseSelfDamageASStatus
 * carrying its attack multiplier, turn count and id; its grouping is a one-element array holding
 * 0.
 */
using UnityEngine;

public class IncreaseSelfDamageAS : PlayerStatusActiveSkill
{
    private float _increaseAttackRate;

    public IncreaseSelfDamageAS(float increaseAttackRate, int numOfTurn, int id)
	{
		_numOfTurn = numOfTurn;
        _id = id;
        _grouping = new int[1];
		_increaseAttackRate = increaseAttackRate;
	}

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill), true, false);
        SkillInstance.lab.AddStatus(new IncreaseSelfDamageASStatus(playerMonsterInstance, _increaseAttackRate, _numOfTurn, _id), true);
    }
}
