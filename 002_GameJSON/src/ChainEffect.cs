/*
 * Sets up a chain-lock visual on a monster. Init tilts three chains at random; for big monsters it
 * also turns two of them by -90° and gathers them around the third. It then plays "LockSkill" and
 * disables the component's own callbacks. The unlock animation, destruction and a short off-screen
 * hide are left for outside callers to start.
 */
using UnityEngine;
using System.Collections;

public class ChainEffect : iMonoBehaviour
{
    public Transform chain1_T;
    public Transform chain2_T;
    public Transform chain3_T;

    public PlayerMonsterInstance PlayerMonsterInstance;


    public void Init(bool isBigMonster, PlayerMonsterInstance playerMonsterInstance)
    {
        PlayerMonsterInstance = playerMonsterInstance;

        float modx = 0;

        // Only chains 1 and 2 get this -90° turn; chain 3 keeps its base angle plus the random
        // tilt.
        if (isBigMonster) modx = -90;

        chain1_T.eulerAngles = new Vector3(chain1_T.eulerAngles.x, chain1_T.eulerAngles.y, chain1_T.eulerAngles.z + Random.Range(-10f, 10f) + modx);
        chain2_T.eulerAngles = new Vector3(chain2_T.eulerAngles.x, chain2_T.eulerAngles.y, chain2_T.eulerAngles.z + Random.Range(-10f, 10f) + modx);
        // Translate works in local space, so this sideways jitter of up to ±0.12 follows chain 3's
        // current orientation.
        chain3_T.Translate(Random.Range(-0.12f, 0.12f), 0, 0);
        chain3_T.eulerAngles = new Vector3(chain3_T.eulerAngles.x, chain3_T.eulerAngles.y, chain3_T.eulerAngles.z + Random.Range(-10f, 10f));

        if (isBigMonster)
        {
            // For big monsters this overrides the earlier placement: chains 1 and 2 sit 0.2 to
            // either side of chain 3's already jittered position.
            chain1_T.position = chain3_T.position + new Vector3(0.2f, 0, 0);
            chain2_T.position = chain3_T.position - new Vector3(0.2f, 0, 0);
        }

        LockEffect();

        this.enabled = false;
    }

    public void LockEffect()
    {
        animation.Play("LockSkill");
    }

    public void UnLockEffect()
    {
        animation.Play("UnLockSkill");

    }

    public void DestroyEffect()
    {
        Destroy(gameObject);
    }

    public void DelayEnabledRenderer()
    {
        StartCoroutine(EnabledRendererDelay());
    }

    IEnumerator EnabledRendererDelay()
    {
        // Lifts the object 5000 units in local y for 0.5 s, moving it out of view without touching
        // renderers. It then subtracts the same offset, so the net shift is zero even if the
        // object moved in between.
        transform.localPosition += new Vector3(0, 5000, 0);

        yield return new WaitForSeconds(0.5f);

        transform.localPosition -= new Vector3(0, 5000, 0);
    }

}
