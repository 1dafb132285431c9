/*
 * Once Init enables Update, the transform moves at a fixed velocity of twice its starting offset,
 * so it reaches the target in half a second and keeps going past it.
 */
using UnityEngine;

public class Animate_MoveToward : AnimateEffect
{
    Vector3 velocity;
    Transform myT;
    void Awake()
    {
        myT = transform;
        enabled = false;

    }
    public void Init(Vector3 targetPos)
    {
        Vector3 tmpVector3 = targetPos - myT.position;
        velocity = tmpVector3 * 2f;
        enabled = true;
    }

    void Update()
    {
        myT.position += velocity * Time.deltaTime;

    }

}
