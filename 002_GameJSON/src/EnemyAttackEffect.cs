/*
 * Plays one enemy attack in two timed stages. GetAttackEffect spawns the attack effect and plays
 * its sound at once, then InstantiateHitEffect spawns the hit effect and plays its sound after the
 * hit delay. The class is not a MonoBehaviour, so it runs that delay as a coroutine on
 * CoroutineControl.instance. Every setting comes from the constructor and stays fixed afterwards.
 */
using UnityEngine;
using System.Collections;

public class EnemyAttackEffect
{
    UnityEngine.Object _effectPrefab;
    UnityEngine.Object _hitEffectPrefab;
    Vector3 _offSet;
    Vector3 _hitPosition;
    float _hitDelay;
    AudioClip _attackSound;
    AudioClip _hitSound;

    public EnemyAttackEffect( UnityEngine.Object effectPrefab, float hitDelay, UnityEngine.Object hitEffectPrefab, Vector3 offSet, Vector3 hitPosition, AudioClip attackSound, AudioClip hitSound )
    {
        _effectPrefab = effectPrefab;
        _hitEffectPrefab = hitEffectPrefab;
        _offSet = offSet;
        _hitPosition = hitPosition;
        _attackSound = attackSound;
        _hitSound = hitSound;
        _hitDelay = hitDelay;
    }

    public float GetHitDelayTime()
    {
        return _hitDelay;
    }

    public void GetAttackEffect(EnemyInstance enemyInstance)
    {
        if ( _effectPrefab != null )
        {
            // The effect appears at the enemy's effectPos shifted by the offset, and it faces the
            // same way as monsterFaceT.
            GameObject go = GameObject.Instantiate( _effectPrefab,
                                                    enemyInstance.effectPos + _offSet,
                                                    Quaternion.Euler( enemyInstance.monsterFaceT.eulerAngles ) ) as GameObject;
            // The prefab is expected to carry a GamePlayEffectBase, which is given the enemy and a
            // null first argument.
            GamePlayEffectBase gpe = go.GetComponent( typeof( GamePlayEffectBase ) ) as GamePlayEffectBase;
            gpe.GetTarget( null, enemyInstance );
        }

        if ( _attackSound != null )
        {
            AudioController.sfx.Play(_attackSound, true, false);
        }

        CoroutineControl.instance.StartCoroutine(DelayInstantiateHitEffect());
    }

    public IEnumerator DelayInstantiateHitEffect()
    {
        yield return new WaitForSeconds( _hitDelay );
        InstantiateHitEffect();
    }

    public void InstantiateHitEffect()
    {
        if( _hitEffectPrefab != null )
        {
            // A zero hit position counts as unset and falls back to a fixed point, and each hit
            // effect is destroyed after two seconds.
            GameObject go = GameObject.Instantiate( _hitEffectPrefab, _hitPosition != Vector3.zero ? _hitPosition : new Vector3(2.0f,-1.25f,-14.0f), Quaternion.identity ) as GameObject;
            GameObject.Destroy( go, 2.0f );
        }

        if( _hitSound != null )
        {
            AudioController.sfx.Play( _hitSound, true, false );
        }
    }
}
