/*
 * Active skill that plays the basic skill sound and adds a MoreDropComboMoreComboDamageStatus for
 * the user with its element, turns and id; grouping is 62 plus the element, so element 3 gives 65.
 */
using UnityEngine;

public class MoreDropComboMoreComboDamageAS : PlayerStatusActiveSkill
{
    private int _element;

    public MoreDropComboMoreComboDamageAS(int element, int numOfTurn, int id)
    {
        _numOfTurn = numOfTurn;
        _id = id;
        _grouping = new[] { 62 + element };
        _element = element;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill), true, false);
        SkillInstance.lab.AddStatus(new MoreDropComboMoreComboDamageStatus(playerMonsterInstance, _element, _numOfTurn, _id), true);
    }
}
