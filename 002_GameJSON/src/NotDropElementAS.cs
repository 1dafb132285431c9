/*
 * Active skill that plays the basic-skill sound and, on each use, adds a new
 * NotDropElementASStatus carrying the stored element, turn count and id through
 * SkillInstance.lab.AddStatus.
 */
using UnityEngine;

public class NotDropElementAS : PlayerStatusActiveSkill
{
	private int _element;
	
	public NotDropElementAS(int element, int numOfTurn, int id)
	{
		_element = element;
		_numOfTurn = numOfTurn;
		_id = id;
		_grouping = new int[]{14};
	}

	public override void Activate(PlayerMonsterInstance playerMonsterInstance)
	{
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill), true, false);
		SkillInstance.lab.AddStatus(new NotDropElementASStatus(playerMonsterInstance,
		                                                       _element, _numOfTurn, _id), true);
	}
}
