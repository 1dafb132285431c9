/*
 * Holds seven per-element slots of effect prefabs and sounds for single-target attacks, their hits
 * and all-enemy attacks, and spawns, sounds and times those effects. The setters fill one slot
 * each but also overwrite the shared attack sound and delay, so the last call wins. The attack
 * spawners resolve element -1 to the attacker's own element. The single-target spawners do nothing
 * for an element whose full-charge flag is set and which has an all-attack hit prefab. Every
 * spawned object is destroyed after a fixed lifetime. The coroutine must be started by a
 * MonoBehaviour, because this class is not one.
 */
using UnityEngine;

public class PlayerAttackEffect {
    Object[] _effectPrefabs;
    Object[] _hitSmaillEffectPrefabs;
    Object[] _hitMiddleEffectPrefabs;
    public Object[] _allAttackEffectPrefabs;
    Object[] _allAttackHitEffeectPrefabs;

    private bool[] _isCenter;
    AudioClip[] _hitSounds;
    AudioClip _attackSound;

    AudioClip[] _allHitSounds;
    AudioClip _allAttackSound;

    float _hitDelay;
    float _allAttackDelay;

    float _delayNextAttack;
    float _singleOffSetTime;

    public  bool useSigleHitEffect = false;

    public PlayerAttackEffect() {
        _effectPrefabs = new Object[7];
        _allAttackEffectPrefabs = new Object[7];
        _hitSmaillEffectPrefabs = new Object[7];
        _hitMiddleEffectPrefabs = new Object[7];
        _allAttackHitEffeectPrefabs = new Object[7];
        _isCenter = new bool[7];
        _hitSounds = new AudioClip[7];
        _allHitSounds = new AudioClip[7];
    }

    /// <summary>
    /// Stores the caller's arrays themselves, so later SetEffectSetting calls write into them. The
    /// all-attack tables start empty with seven slots.
    /// </summary>
    public PlayerAttackEffect(Object[] effectPrefabs, float hitDelay, Object[] hitSmallEffectPrefabs, Object[] hitMiddleEffectPrefabs, bool[] isCenter, AudioClip attackSound, AudioClip[] hitSounds) {
        _effectPrefabs = effectPrefabs;
        _hitSmaillEffectPrefabs = hitSmallEffectPrefabs;
        _hitMiddleEffectPrefabs = hitMiddleEffectPrefabs;
        _hitDelay = hitDelay;
        _isCenter = isCenter;
        _hitSounds = hitSounds;
        _attackSound = attackSound;
        _allAttackEffectPrefabs = new Object[7];
        _allAttackHitEffeectPrefabs = new Object[7];
        _allHitSounds = new AudioClip[7];
    }

    public void SetEffectSetting(int element, Object prefab, float hitDelay, Object hitSmallEffectPrefab, Object hitMiddleEffectPrefab, bool isCenter, AudioClip attackSound, AudioClip hitSound) {
        Debug.Log("SetEffectSetting: " + prefab);
        _effectPrefabs[element] = prefab;
        _hitSmaillEffectPrefabs[element] = hitSmallEffectPrefab;
        _hitMiddleEffectPrefabs[element] = hitMiddleEffectPrefab;
        _isCenter[element] = isCenter;
        _hitSounds[element] = hitSound;
        _attackSound = attackSound;
        _hitDelay = hitDelay;
    }

    public void SetAllAttackEffectSetting(int element, float allAttackDelay, Object prefab, Object hitEffectPrefab, AudioClip hitSound = null, AudioClip attackSound = null) {
        _allAttackEffectPrefabs[element] = prefab;
        _allAttackHitEffeectPrefabs[element] = hitEffectPrefab;
        _allAttackDelay = allAttackDelay;
        _allAttackSound = attackSound;
        _allHitSounds[element] = hitSound;
    }

    public float GetHitDelayTime(bool isDelay = false) {
        // With isDelay, the next-attack delay minus the single offset is added: a hit delay of
        // 0.3, next delay of 0.5 and offset of 0.1 give 0.7.
        return _hitDelay + (isDelay ? _delayNextAttack - _singleOffSetTime : 0f);
    }

    public float GetAllAttackHitDelayTime(bool isDelay = false) {
        return _allAttackDelay + (isDelay ? _delayNextAttack : 0f);
    }

    public void SetDelayNextAttack(float time, float singleOffSetTime = 0f) {
        _delayNextAttack = time;
        _singleOffSetTime = singleOffSetTime;
    }

    public void GetAttackEffect(PlayerMonsterInstance playerMonsterInstance, EnemyInstance enemyInstance, int element = -1) {
        if (element != -1 && Labyrinth.protectedData.fullCharge.GetArray()[element] && _allAttackHitEffeectPrefabs[element] != null) {
            return;
        }

        GameObject go = GameObject.Instantiate(_effectPrefabs[element == -1 ? playerMonsterInstance.mData.mElement : element], playerMonsterInstance.myT.position, Quaternion.identity) as GameObject;

        Debug.Log(go);

        if (go.GetComponent<GamePlayEffectBase>() != null) {
            go.GetComponent<GamePlayEffectBase>().GetTarget(playerMonsterInstance, enemyInstance);
        }

        // The shared attack sound comes first. The per-element hit sound plays only when no shared
        // sound is set and the element was given explicitly.
        if (_attackSound != null) {
            AudioController.sfx.Play(_attackSound);
        } else {
            if (element > -1 && _hitSounds.Length - 1 > element && _hitSounds[element] != null) {
                AudioController.sfx.Play(_hitSounds[element]);
            }
        }

        GameObject.Destroy(go, 2f);
    }

    public void GetAllAttackEffect(PlayerMonsterInstance playerMonsterInstance, EnemyInstance enemyInstance, int element = -1) {
        // ThunderLight attackers get one effect per enemy in the battle zone, each aimed at its
        // own enemy and each playing the all-attack sound. Other types get a single effect aimed
        // at enemyInstance.
        if (playerMonsterInstance.GetMonsterEffectProperty().GetAttackEffectType() == MonsterAttackEffectType.ThunderLight) {
            for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++) {
                GameObject gos = GameObject.Instantiate(_allAttackEffectPrefabs[element == -1 ? playerMonsterInstance.mData.mElement : element],
                                                        playerMonsterInstance.myT.position, Quaternion.identity) as GameObject;

                if (gos.GetComponent<GamePlayEffectBase>() != null) {
                    gos.GetComponent<GamePlayEffectBase>().GetTarget(playerMonsterInstance, Labyrinth.BattleZoneEnemy[i]);
                }

                if (_allAttackSound != null) {
                    AudioController.sfx.Play(_allAttackSound);
                }

                GameObject.Destroy(gos, 5f);
            }
        } else {
            GameObject go = GameObject.Instantiate(_allAttackEffectPrefabs[element == -1 ? playerMonsterInstance.mData.mElement : element],
                                                   playerMonsterInstance.myT.position, Quaternion.identity) as GameObject;

            if (go.GetComponent<GamePlayEffectBase>() != null) {
                go.GetComponent<GamePlayEffectBase>().GetTarget(playerMonsterInstance, enemyInstance);
            }

            if (_allAttackSound != null) {
                AudioController.sfx.Play(_allAttackSound);
            } else {
                // The per-element hit sound plays only for an explicit element when no shared
                // all-attack sound is set.
                if (element > -1 && _allHitSounds[element] != null) {
                    AudioController.sfx.Play(_allHitSounds[element]);
                }
            }

            // All-attack effects live for 5 s, against the single attack's 2 s.
            GameObject.Destroy(go, 5f);
        }
    }

    public void InstantiateHitEffect(bool isSmaill, int element, float posX, float posY, float normalisedHeight, float offSetY = 0f) {
        int _element = element;

        // element is used as given here and must already be a valid slot index, because -1 is not
        // resolved to the monster's element.
        if (_element != -1 && Labyrinth.protectedData.fullCharge.GetArray()[element] && _allAttackHitEffeectPrefabs[element] != null) {
            return;
        }

        Object effectPrefab = null;

        // Effects that are not centred rise by normalisedHeight, and centred ones rise only by
        // offSetY.
        if (!_isCenter[_element]) {
            posY += normalisedHeight;
        } else {
            posY += offSetY;
        }

        if (isSmaill) {
            effectPrefab = _hitSmaillEffectPrefabs[_element];
        } else {
            effectPrefab = _hitMiddleEffectPrefabs[_element];
        }

        // An element with no prefab for the requested hit size shows nothing and plays no sound.
        if (effectPrefab == null) {
            return;
        }

        GameObject go = GUI3DLib.addGO(posX, posY, (GameObject.Instantiate(effectPrefab) as GameObject).transform).gameObject;

        if (_hitSounds[_element] != null) {
            AudioController.sfx.Play(_hitSounds[_element]);
        }

        GameObject.Destroy(go, 3f);
    }

    public System.Collections.IEnumerator DelayInstantiateAllHitEffect(int element) {
        // Waits for the all-attack delay before spawning. The delay value is read when the
        // coroutine starts.
        yield return new WaitForSeconds(_allAttackDelay);
        InstantiateAllHitEffect(element);
    }

    public void InstantiateAllHitEffect(int element) {
        Object effectPrefab = _allAttackHitEffeectPrefabs[element];

        if (effectPrefab == null) {
            return;
        }

        // Placed half a unit up and forward of the particle bank's effect anchor, using the
        // anchor's rotation.
        GameObject go = GameObject.Instantiate(
                            effectPrefab,
                            BriviriaParticleBank.instance.EffectPos_T.position + new Vector3(0f, 0.5f, 0.5f),
                            Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles)) as GameObject;

        GameObject.Destroy(go, 3f);
    }
}
