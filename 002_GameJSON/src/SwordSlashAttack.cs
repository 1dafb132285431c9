/*
 * Places and times a sword slash effect in one of three modes, tested in order: enemy attack,
 * single target, all targets. An enemy attack uses the point given through SetAbsolutePos when
 * SetIsAbsolutePos was set true before EffectInit, and a fixed point otherwise. A single-target
 * attack sits over the enemy's effect point mapped into GUI camera space, with a random spin and
 * the small group. An all-target attack uses the big group and plays the camera animation after
 * 0.05 s. Each mode destroys the object after 1 or 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//===============﹝ 遊戲特效用 ﹞==================
public class SwordSlashAttack : GamePlayEffectBase
{
        public GameObject  smallGroup;
        public GameObject  bigGroup;

        public bool isAllAttrack;
        public bool isEnemyAttack;

        bool isAbsolutePos;
        Vector3 absolutePos;

        public override void EffectInit()
        {
            if (isEnemyAttack)
            {
                if (isAbsolutePos)
                    transform.position = absolutePos;
                else
                    transform.position = new Vector3(2, -2.5f, GUILib.getLayerZPos(8));
                // Integer Random.Range(0, 1) returns 0 because its max is exclusive, so the angle
                // lands between 65 and 115 degrees.
                transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 1) * 180 + 90 + Random.Range(-25f, 25f));

                bigGroup.SetActive(true);
                GameObject.Destroy(gameObject, 1.5f);
            }
            else if (!isAllAttrack)//單一攻擊
            {
                transform.eulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
                transform.position = GUILib.cameraPosToGUICameraPos(_enemyInstance.effectPos);
                // Keeps the mapped x and y but moves z onto the GUI layer used by the
                // single-target slash.
                transform.position = new Vector3(transform.position.x, transform.position.y, GUILib.getLayerZPos(-14));
                smallGroup.SetActive(true);
                GameObject.Destroy(gameObject, 1f);
            }
            else
            {
                transform.position = new Vector3(2, -1, GUILib.getLayerZPos(-14));
                transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 1) * 180 + 90 + Random.Range(-25f, 25f));
                bigGroup.SetActive(true);
                StartCoroutine(DelayCameraAnimation());
                GameObject.Destroy(gameObject, 1.5f);
            }
        }

        IEnumerator DelayCameraAnimation()
        {
            yield return new WaitForSeconds(0.05f);

            LabyrinthCamera.parent.GetComponent<Animation>().Play();
        }

        public void SetAbsolutePos(Vector3 value)
        {
            absolutePos = value;
        }
        public void SetIsAbsolutePos(bool value)
        {
            isAbsolutePos = value;
        }
}
