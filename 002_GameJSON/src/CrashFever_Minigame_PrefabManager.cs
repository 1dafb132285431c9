/*
 * Holds inspector-set wall colliders and a pool transform for other code; Start and Update are
 * empty.
 */
using UnityEngine;

public class CrashFever_Minigame_PrefabManager : MonoBehaviour
{
    public Collider2D[] wallcollider;
    public Transform runestonePoolT;
    private void Start()
    {
    }

    private void Update()
    {
    }
}
