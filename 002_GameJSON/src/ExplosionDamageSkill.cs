/*
 * Plays a staged explosion effect and then damages every enemy with the caster's attack times
 * _damagePercent, in the caster's element. Activate only starts the InitEffect coroutine, so the
 * damage and the save happen later.
 */
using UnityEngine;
using System.Collections;

public class ExplosionDamageSkill : ActiveSkill
{
    float _damagePercent;
    bool _considerDefence;

    public ExplosionDamageSkill(float damagePercent, bool considerDefence = true)
    {
        _damagePercent = damagePercent;
        _considerDefence = considerDefence;
        isAttackSkill = true;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        CoroutineControl.instance.StartCoroutine(InitEffect(playerMonster));
    }

    IEnumerator InitEffect(PlayerMonsterInstance playerMonster)
    {
        // The effect object is loaded from Resources by name and placed at the nonBatched layer
        // depth.
        GameObject explosionMC = Object.Instantiate(Resources.Load("ExplosionMagicCycle"), new Vector3(1f, 1.5f,GUILib.getLayerZPos(GUIDepthLayer.nonBatched)), Quaternion.identity) as GameObject;
        ExplosionEffect explosionEffect = explosionMC.GetComponent<ExplosionEffect>();
        explosionEffect.Init(3, 1);
		// The waits add up to 1.2 + 4 × 0.75 + 2 = 6.2 s before DamageAllEnemy runs, so all
		// flashes play first and the game is saved only after the damage.
		yield return new WaitForSeconds(1.2f);
        explosionEffect.PlayFlashEffect(0);
		yield return new WaitForSeconds(0.75f);
        explosionEffect.PlayFlashEffect(1);
		yield return new WaitForSeconds(0.75f);
        explosionEffect.PlayFlashEffect(2);
		yield return new WaitForSeconds(0.75f);
        explosionEffect.PlayFlashEffect(3);
		yield return new WaitForSeconds(0.75f);
		yield return new WaitForSeconds(2f);

		SkillInstance.lab.DamageAllEnemy(playerMonster.mData.mAttack * _damagePercent, playerMonster.mData.mElement, playerMonster, _considerDefence, false, false, true, 8);

        RestoreGameplay.SaveGame();
    }
}
