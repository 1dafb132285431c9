/*
 * Applies one of two team-wide cooldown effects, chosen by the constructor flag that also picks
 * the skill's icon. With disChange set, one effect group is spawned off-screen and given a spot
 * for each monster that has any zero cooldown, then every monster's skill display and logic are
 * reset. Otherwise each monster that is not fully charged gets its own charge effect, and every
 * monster runs MakeCDZeroWithEffect. The game is saved once after the loop.
 */
using UnityEngine;

public class ChargePlayerSkill : ActiveSkill
{
    /// <summary>
    /// Both prefabs are loaded when each instance is constructed, not when the skill activates.
    /// </summary>
    GameObject chargeEffectPerfab = Resources.Load("ChargePlayerSkill_EA/ChargeEffect") as GameObject;
    GameObject EffectGroupPerfab = Resources.Load("RemoveActiveSkillCD/RemoveActiveSkillCDEffectGroup") as GameObject;
    readonly bool _disChange;

    public ChargePlayerSkill(bool disChange = false)
    {
        if (disChange)
        {
            extraSkillIcon = (int)IconIndex.ADD_ALL_CD_RED;
        }
        else
        {
            extraSkillIcon = (int)IconIndex.ADD_ALL_CD_BLUE;
        }
        _disChange = disChange;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        GameObject particlesObj = null;

        if (_disChange)
        {
            // The group is created only in the disChange case, and that is also the only branch
            // that dereferences particlesObj; it is destroyed after 0.9 s.
            particlesObj = GameObject.Instantiate(EffectGroupPerfab, new Vector3(0, 20000), Quaternion.identity) as GameObject;
            GameObject.Destroy(particlesObj, 0.9f);
        }

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (_disChange)
            {
                if (Labyrinth.LevelPlayerMonster[i].IsAnyCDZero())
                {
                    particlesObj.GetComponent<RemoveActiveSkillCDGroupEffect>().Init(Labyrinth.LevelPlayerMonster[i].myT.position + new Vector3(0, 0, -1), i);
                }
                Labyrinth.LevelPlayerMonster[i].ResetSkillDisplay();
                Labyrinth.LevelPlayerMonster[i].ResetSkillLogic();
            }
            else
            {
                if (!Labyrinth.LevelPlayerMonster[i].IsAllCDFull())
                {
                    GameObject chargeEffect = GameObject.Instantiate(chargeEffectPerfab, Labyrinth.LevelPlayerMonster[i].myT.position, Quaternion.identity) as GameObject;
                    chargeEffect.transform.Translate(0, 0, -2);
                    chargeEffect.GetComponent<ChargeEffectControl>().Init(Labyrinth.LevelPlayerMonster[i].mData.mElement);

                    CoroutineControl.instance.StartCoroutine(
                        chargeEffect.GetComponent<ChargeEffectControl>().DelayDestroy());
                }
                Labyrinth.LevelPlayerMonster[i].MakeCDZeroWithEffect();
            }
        }
        RestoreGameplay.SaveGame();
    }
}
