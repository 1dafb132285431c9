/*
 * Gathers up to six chain transforms around one monster into a group and places each by its
 * arrival index: a horizontal row for big monsters, a cross-like layout otherwise. The group's own
 * Animation scales the whole effect, while each chain's stored Animation plays its lock or unlock
 * rotation. chainGroup_T and chainGroup_Animation are parallel lists that SetEffectGroup fills in
 * step, and every other method indexes both with the same i. chainCount rises with each accepted
 * chain and falls with each UnLockChain, and UnLockEffect uses it to pick the chain it animates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChainEffect2 : iMonoBehaviour
{
    public List<Transform> chainGroup_T;
    public List<Animation> chainGroup_Animation;

    private int chainCount = 0;

    public PlayerMonsterInstance PlayermonsterInstance;

    public bool isListFull()
    {
        // Six is the cap; SetEffectGroup rejects further chains once this is true.
        return chainGroup_T.Count >= 6;
    }


    public void SetEffectGroup(Transform chain_t, bool isBigMonster, PlayerMonsterInstance playerMonsterInstance)
    {
        PlayermonsterInstance = playerMonsterInstance;

        if (isListFull())
        {
            // A chain arriving when the group is full is destroyed rather than kept; the null
            // check covers a missing transform.
            if(chain_t != null) Destroy(chain_t.gameObject);
            
            return;
        }

        chainGroup_T.Add(chain_t);
        // The Animation is fetched once and stored at the same index as its transform.
        chainGroup_Animation.Add(chain_t.GetComponent<Animation>());
        


        chainCount++;

        if (isBigMonster)
        {
            // The x offset is -0.4 + index × 0.2, so indices 0 to 5 land at -0.4, -0.2, 0, 0.2,
            // 0.4 and 0.6 along local x, each turned to about 90° ±10.
            chain_t.Translate(-0.4f + (chainGroup_T.Count - 1) * 0.2f, 0, 0);
            chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, 90 + Random.Range(-10f, 10f));
            
        }
        else
        {
            // Index 0 moves up 0.2 and index 2 moves down 0.2, each lying at 0° or 180° ±10.
            // Indices 1 and 3 are first turned to 90°, so their local-y Translate moves them
            // sideways, and are then jittered. Indices 4 and 5 stay at the centre, one horizontal
            // and one at 90°.
            switch (chainGroup_T.Count - 1)
            {
                case 0: chain_t.Translate(0, 0.2f, 0); chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, Random.Range(0, 2) * 180 + Random.Range(-10f, 10f)); break;
                case 1: chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, 90); chain_t.Translate(0, 0.2f, 0); chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, chain_t.eulerAngles.z + Random.Range(-10f, 10f)); break;
                case 2: chain_t.Translate(0, -0.2f, 0); chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, Random.Range(0, 2) * 180 + Random.Range(-10f, 10f)); break;
                case 3: chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, 90); chain_t.Translate(0, -0.2f, 0); chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, chain_t.eulerAngles.z + Random.Range(-10f, 10f)); break;
                case 4: chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, Random.Range(0, 2) * 180 + Random.Range(-10f, 10f)); break;
                case 5: chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, 90); chain_t.eulerAngles = new Vector3(chain_t.eulerAngles.x, chain_t.eulerAngles.y, chain_t.eulerAngles.z + Random.Range(-10f, 10f)); break;
            }
        }
    }

    public void LockEffect()
    {
        // Scales the whole group up and plays the lock rotation on every stored chain.
        animation.Play("ChainScaleBig");
        for (int i = 0; i < chainGroup_T.Count; i++)
        {
            chainGroup_Animation[i].Play("ChainRotaLock");
        }
    }

    public void LockEffect(int fromIndex, int untilIndex)
    {
        // Clamps the range, with untilIndex exclusive: (-2, 10) on a group of 4 plays indices 0 to
        // 3.
        if (fromIndex < 0) fromIndex = 0;
        if(untilIndex > chainGroup_T.Count) untilIndex = chainGroup_T.Count;

        for (int i = fromIndex; i < untilIndex; i++)
        {
            if (chainGroup_T[i] != null)
                chainGroup_Animation[i].Play("ChainRotaLock");
        }
    }

    public void UnLockEffect()
    {
        // Starts the shrink animation and schedules the group's destruction for 0.33 s later; the
        // loop below still runs this frame.
        if (gameObject != null)
        {
            animation.Play("ChainScaleSmall");

            DestroyEffect();
        }

        // Only the chain at index chainCount - 1 plays its unlock. For example, with 4 chains
        // added and one UnLockChain call, chainCount is 3 and index 2 is animated.
        for (int i = chainGroup_T.Count - 1; i >= 0; i--)
        {
            if (chainCount - 1 == i)
            {
                if (chainGroup_T[i] != null)
                    chainGroup_Animation[i].Play("ChainRotaUnLock");
            }
        }
    }

    public void UnLockChain(int i)
    {
        // An out-of-range index or a destroyed chain is ignored and leaves chainCount unchanged.
        if (i < chainGroup_T.Count && chainGroup_T[i] != null)
        {
            chainGroup_Animation[i].Play("ChainRotaUnLock");
            chainCount--;
        }
    }

    public void DestroyEffect()
    {
        // The 0.33 s delay leaves time for "ChainScaleSmall" to play before removal.
        Destroy(gameObject, 0.33f);
    }

    public void DelayEnabledRenderer()
    {
        StartCoroutine(EnabledRendererDelay());
    }

    IEnumerator EnabledRendererDelay()
    {
        // Same off-screen hide as the single-chain effect: up 5000 in local y for 0.5 s, then
        // back.
        transform.localPosition += new Vector3(0, 5000, 0);

        yield return new WaitForSeconds(0.5f);

        transform.localPosition -= new Vector3(0, 5000, 0);
    }

}
