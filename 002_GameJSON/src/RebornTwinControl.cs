/*
 * Plays a link effect between the first two entries of Labyrinth.BattleZoneEnemy and flips its
 * facing by 180° each cycle. The timer starts at 4, so with both enemies alive the first play
 * comes after about 2 s and later plays every 6 s. While either enemy is dead the timer is held at
 * zero. The object is destroyed when fewer than two enemies remain, when both are dead and the
 * animation has ended, or at a cycle point once destoryThis is set.
 */
using UnityEngine;

public class RebornTwinControl : MonoBehaviour 
{
	
    public Transform RightEffect_T;
    public Animation RightEffect_Animation;

    bool effectIsPlay = false;

    bool LeftEnemyEffect = false;

    bool dieOne = false;

    Vector3 oEulerAngles;

    public bool destoryThis;
    float time = 4;

    void Awake()
    {
        RightEffect_Animation = RightEffect_T.GetComponent<Animation>();
        // The starting angles are the base for the alternating y flip.
        oEulerAngles = RightEffect_T.eulerAngles;
    }

	void Update () 
    {
        // Indices 0 and 1 are read below, so at least two entries are needed.
        if (Labyrinth.BattleZoneEnemy.Count <= 1)
        {
            Destroy(gameObject);
            return;
        }
        if (Labyrinth.BattleZoneEnemy[0].isDead && Labyrinth.BattleZoneEnemy[1].isDead && !RightEffect_Animation.isPlaying)
        {
            Destroy(gameObject);
            return;
        }

        if (Labyrinth.BattleZoneEnemy[0].isDead || Labyrinth.BattleZoneEnemy[1].isDead)
        {
            dieOne = true;
        }
        else
        {
            dieOne = false;
        }

        // Holding the timer at zero means a full 6 s passes after both are alive again before the
        // next play.
        if (dieOne)
        {
            effectIsPlay = false;
            time = 0;
        }
        
        time += Time.deltaTime;

	  	if (!Labyrinth.BattleZoneEnemy[0].isDead && !Labyrinth.BattleZoneEnemy[1].isDead && time > 6f)
	  	{
            if (destoryThis)
            {
                Destroy(gameObject);
                return;
            }

            // Alternates the y angle between the original and the original plus 180.
            if (LeftEnemyEffect)
            {
                RightEffect_T.eulerAngles = new Vector3(RightEffect_T.eulerAngles.x, oEulerAngles.y, RightEffect_T.eulerAngles.z);
                LeftEnemyEffect = false;
            }
            else
            {
                RightEffect_T.eulerAngles = new Vector3(RightEffect_T.eulerAngles.x, oEulerAngles.y + 180, RightEffect_T.eulerAngles.z);
                LeftEnemyEffect = true;
            }
            RightEffect_Animation.Play();
            effectIsPlay = true;
	  	}
	  	// Resets the timer right after a play, which starts the next 6 s cycle.
	  	if(time > 6f && effectIsPlay)
	  	{
            effectIsPlay = false;
            time = 0;
	  	}
	}
}
