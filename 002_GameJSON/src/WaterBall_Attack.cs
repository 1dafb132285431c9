/*
 * Places the water ball on the enemy's effect point with the anchor's rotation, nudged 0.1 along
 * its local −Z; DisableBall hides the ball.
 */
using UnityEngine;


public class WaterBall_Attack : GamePlayEffectBase
{
    public GameObject ball;

    public override void EffectInit()
    {
        transform.position = _enemyInstance.effectPos;
        transform.eulerAngles = BriviriaParticleBank.instance.EffectPos_T.eulerAngles;
        transform.Translate(new Vector3(0, 0, -0.1f));
    }
    public void DisableBall()
    {
        ball.SetActive(false);
    }
}
