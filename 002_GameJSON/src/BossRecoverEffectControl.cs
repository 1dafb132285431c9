/*
 * Drives a boss recovery effect made of parallel slots, each pairing a parent Transform with a
 * particle system and its MonsterLvUpEffect. ResetEffect picks a slot, starts its looping
 * particles and enables Update, which stretches that slot's parent along x from 0 to 1 and then
 * switches itself off. ParticleMove hands the particles to MonsterLvUpEffect and schedules their
 * stop, and RemoveEffect stops every slot and destroys the object.
 */
using UnityEngine;
using System.Collections;

public class BossRecoverEffectControl : MonoBehaviour {
    public Transform[] parent_T;
    public ParticleSystem[] recoverEffect_PS;
    public MonsterLvUpEffect[] effectControl;
    int index;
    float width;

    void Start() {
        effectControl = new MonsterLvUpEffect[5];

        for(int i = 0; i < recoverEffect_PS.Length; i++) {
            effectControl[i] = recoverEffect_PS[i].GetComponent<MonsterLvUpEffect>();
        }
    }

    void Update() {
        // Width grows by 2 per second, so the bar fills in 0.5 s.
        width += Time.deltaTime * 2;

        if(width > 1) {
            width = 1;
            enabled = false;
        }

        parent_T[index].localScale = new Vector3(width, 1, 1);
    }

    public void ResetEffect(int element, float life) {
        width = 0;
        // element is 1-based, so element 1 uses slot 0.
        index = element - 1;
        parent_T[index].localScale = new Vector3(0, 1, 1);
        recoverEffect_PS[index].loop = true;
        recoverEffect_PS[index].startLifetime = life;
        recoverEffect_PS[index].Play();
        enabled = true;
    }

    public void ParticleMove(Vector3 pos, float time, float startLife, float speed) {
        recoverEffect_PS[index].loop = false;
        effectControl[index].IntEffect(pos, time, startLife, speed);
        effectControl[index].enabled = true;
        EndEffect();
    }

    public void EndEffect() {
        StartCoroutine(EndEffect2());
    }

    IEnumerator EndEffect2() {
        yield return new WaitForSeconds(2.5f);
        recoverEffect_PS[index].Stop();
        effectControl[index].enabled = false;
    }

    public void RemoveEffect() {
        for(int i = 0; i < recoverEffect_PS.Length; i++) {
            recoverEffect_PS[i].Stop();
        }

        Destroy(gameObject, 2.2f);
    }
}
