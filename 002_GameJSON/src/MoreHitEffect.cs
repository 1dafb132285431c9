/*
 * On the first Update, starts attacktime + 1 coroutines at once. Each waits waittime and then
 * spawns a copy of cureplacer_GO parented to this transform, so all copies appear together.
 * _finish blocks any later round.
 */
using UnityEngine;
using System.Collections;

public class MoreHitEffect : MonoBehaviour {

	public GameObject cureplacer_GO;

	public Transform Effect_T;

	private bool _finish;

	public float waittime = 0.5f;

	public int attacktime = 1;

	void Start()
	{
		Effect_T = transform;
	}

	void Update () {

		if(!_finish)
		{
			for(int i=0 ; i<=attacktime; i++)
			{
				StartCoroutine(_AttackHit());

				if(i == attacktime)
				{
					_finish = true;
				}
			}
		}
	}

	IEnumerator _AttackHit()
	{
		yield return new WaitForSeconds(waittime);
		
		GameObject effect_GO = Instantiate(cureplacer_GO, Effect_T.position, Quaternion.Euler(Effect_T.eulerAngles)) as GameObject ;
		effect_GO.transform.parent = Effect_T;
		
	}
}
