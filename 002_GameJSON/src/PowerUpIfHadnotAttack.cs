/*
 * A passive skill that builds a damage multiplier across rounds in which the player moved and ate
 * a gem without any monster attacking. The multiplier resets after a round with an attack and is
 * applied to attacking monsters' aim power. The total is static, so all instances share it. A
 * JText label near the caster shows the total. Round-end, attack and exit-gameplay events drive
 * the flow. The accumulator is saved as an int scaled by 100.
 */
using UnityEngine;
using System.Collections;

public class PowerUpIfHadnotAttack : PassiveSkill2
{
    /// <summary>
    /// This field is shared by every instance. It is cleared on exit from gameplay and whenever
    /// AddPower sees an attacking round.
    /// </summary>
    static float totalAddDamagePercent = 0f;
    float _damagePercent = 0f;
    bool hadAttack = false;
    Transform text_T;
    JText jtext;
    PlayerMonsterInstance _caster;

    public PowerUpIfHadnotAttack(float damagePercent, GroupId groupId)
    {
        _damagePercent = damagePercent;
        this.groupId = groupId;
    }


    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.endWholeRoundEvent += AddPower;
        SkillInstance.performPlayerAttackEvent += CheckAttack;
        // Both handlers share one event, and CheckAttack is subscribed first, so it is invoked
        // before theFunction.
        SkillInstance.performPlayerAttackEvent += theFunction;
        _caster = caster;
        SkillInstance.exitGameplayEvent += Reset;
        SkillInstance.exitGameplayEvent += CallDeActivate;

        // GUILibObject.tmpT and tmpJText are read immediately after this call, so those lines must
        // stay directly after it.
        GUILib.addJText(_caster.myT.position.x / GUILibObject.width, (_caster.myT.position.y - 0.05f) / GUILibObject.height, 1, 1, "0", 0.025f, TextAnchor.MiddleCenter);

        GUILibObject.tmpT.position = new Vector3(_caster.myT.position.x, _caster.myT.position.y - 0.1f, 0);
        text_T = GUILibObject.tmpJText.transform;
        jtext = GUILibObject.tmpJText;

        CoroutineControl.instance.StartCoroutine(SetText());


        AlreadyHaveThisGroupID(true);

    }

    public void Reset(ref bool skipEnd)
    {
        totalAddDamagePercent = 0;
    }

    /// <summary>
    /// The caster argument is passed as null, and DeActivate does not use it.
    /// </summary>
    public void CallDeActivate(ref bool skipEnd)
    {
        DeActivate(null);
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        AlreadyHaveThisGroupID(false);
        if (!AlreadyHaveThisGroupID(false))
        {
            totalAddDamagePercent = 0;
        }

        Object.Destroy(text_T.gameObject);
        SkillInstance.endWholeRoundEvent -= AddPower;
        SkillInstance.performPlayerAttackEvent -= CheckAttack;
        SkillInstance.performPlayerAttackEvent -= theFunction;
        SkillInstance.exitGameplayEvent -= CallDeActivate;
    }


    void AddPower()
    {
        // Only rounds in which the player moved change the total, and hadAttack is cleared after
        // each such round.
        if (Puzzle.protectedData.haveMoved)
        {
            if (hadAttack)
            {
                // Any attack in the round wipes the whole accumulated multiplier.
                totalAddDamagePercent = 0;
            }
            else if (totalAddDamagePercent < 16f && Puzzle.haveEatenGem)
            {
                // The cap is checked before adding, so the total can pass 16. For example, with a
                // step of 2, the total climbs 2, 4, 6 and so on; with a step of 3, a total of 15
                // becomes 18.
                totalAddDamagePercent += _damagePercent;
            }

            CoroutineControl.instance.StartCoroutine(SetText());
            hadAttack = false;
        }


    }

    IEnumerator SetText()
    {
        yield return CoroutineControl.wait0;
        jtext.text = totalAddDamagePercent.ToString();
    }

    void CheckAttack()
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // hadAttack is set if any monster's aim power is above 0.1 when the attack event
            // fires.
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                hadAttack = true;
            }
        }
    }

    void theFunction()
    {
        bool hadModified = false;
        float tmpPercent = totalAddDamagePercent;
        // When AlreadyHaveThisGroupID(true) is true, the multiplier applied is the square root of
        // the total, so 16 applies as 4. The original total is restored afterwards.
        if (AlreadyHaveThisGroupID(true))
        {
            totalAddDamagePercent = Mathf.Sqrt(totalAddDamagePercent);
        }

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // A total of zero leaves aim power untouched and skips the sound and the passive-skill
            // use.
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f && totalAddDamagePercent > 0)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * totalAddDamagePercent;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
                hadModified = true;
            }
        }
        if (AlreadyHaveThisGroupID(true))
        {
            totalAddDamagePercent = tmpPercent;
        }
        if (hadModified)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Each value is multiplied by 100 and truncated, so a total of 2.345 is saved as 234.
		saveArray [saveArrayCounter++] = (int)(_damagePercent * 100f);
		saveArray [saveArrayCounter++] = (int)(totalAddDamagePercent * 100f);
		saveArray [saveArrayCounter++] = hadAttack ? 1 : 0;
	}
	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		_damagePercent = saveArray[saveArrayCounter++]/100f;
		totalAddDamagePercent = saveArray[saveArrayCounter++]/100f;
		// Any stored value other than 1 loads as false.
		hadAttack = saveArray[saveArrayCounter++] == 1 ? true : false;
	}
}
