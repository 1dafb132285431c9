/*
 * Marks a gem so that a heal which removes it hurts the player instead. When the status
 * deactivates during a puzzle round while the player's heal is above zero, the damage is stored as
 * _damageRate times that heal. It is then applied at the start of the next player round, unless a
 * successful retry cancels it first. A visual effect is attached to the gem and follows it while
 * the gem is being dragged.
 */
using UnityEngine;
using System.Collections;

public class HurtByRecoveryStatus : GemStatus 
{
	GameObject[] _prefab;
	GameObject[] _gameObject;	

	bool _deactiveateWithoutHurt;
	float _damageRate;

	float _theDamage;

	public HurtByRecoveryStatus(float damageRate)
	{
		_index = 9;
		_damageRate = damageRate;
		_prefab = new GameObject[1];
	}		

	public HurtByRecoveryStatus()
	{
		_index = 9;
		_prefab = new GameObject[1];
	}


	protected override void _Activate()
	{
		base._Activate();

		ActualActivate ();
	}
	
	public void DeactiveateWithoutHurt()
	{
		_deactiveateWithoutHurt = true;
	}

	protected override void _Load(int[] saveArray, ref int saveArrayCounter)
	{
		base._Load(saveArray, ref saveArrayCounter);
		// The rate is stored as an integer percentage, so 0.257 is saved as 25 and loads back as
		// 0.25.
		_damageRate = saveArray[saveArrayCounter++]/100f;
		ActualActivate();
	}

	protected override void _Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = (int) (_damageRate*100);
	}

	protected override void _DeActivate()
	{
		base._DeActivate();

		// Calling DeactiveateWithoutHurt beforehand skips the damage entirely. The damage uses
		// mHeal as it is at deactivation.
		if(!_deactiveateWithoutHurt && PlayerData.mHeal > 0f && Puzzle.duringPuzzleRound)
		{
			_theDamage = _damageRate * PlayerData.mHeal;
			SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
			SkillInstance.retrySuccessEvent += RetrySuccessFunc;
		}

		// The icons are removed before puzzleGem is cleared, because both calls need the gem.
		puzzleGem.DestroyAppendIcon(0);
		puzzleGem.RemoveSingleAppendIcon<HurtByRecoveryStatus>();
		puzzleGem = null;

		SkillInstance.fingerDownEvent -= DorpDownFunc;
		SkillInstance.actualFingerUpEvent -= ActualFingerUpFunc;

		if(_gameObject != null)
		{
			for(int i = 0;i < _gameObject.Length;i++)
			{
				if(_gameObject[i] != null) GameObject.Destroy(_gameObject[i]);
			}
		}
	}

	void RetrySuccessFunc()
	{
		_theDamage = 0;
		SkillInstance.retrySuccessEvent -= RetrySuccessFunc;
	}

	public void StartProcessPlayerRoundFunc()
	{
		if(_theDamage > 0f)
		{
			// Damage at or above current HP is raised to HP + 1, so the hit is always lethal. For
			// example, 80 damage at 50 HP becomes 51.
			if(_theDamage >= PlayerData.mCurrentHP)
			{
				_theDamage = PlayerData.mCurrentHP + 1;
			}
			// The damage is passed negated to MinusPlayerHP.
			Labyrinth.instance.MinusPlayerHP(-_theDamage, false, false);
		}
		SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
		SkillInstance.retrySuccessEvent -= RetrySuccessFunc;	

		// A lethal hit ends the turn by forcing the time bar below zero and stopping the damage
		// display.
		if (PlayerData.mCurrentHP <= 0f) {
			Puzzle.timeBar.timeLeft = -1f;
            Labyrinth.playerDamageDisplayHandler.EndAllDamage();
        }
	}

	void ActualActivate()
	{
		puzzleGem.AppendIcon(MaterialLib.puzzleMat, 0, new Vector3(0f, 0f, -1f), Vector3.zero, Vector3.one, false, false, false);

		// Only elements 1 to 6 assign the effect prefab, and each of them loads the same prefab.
		switch (puzzleGem.element) 
		{
		case 1:
			_prefab[0]= Resources.Load("HurtByRecovery/HurtByRecovery_Gem_Effect") as GameObject;
			break;
		case 2:
			_prefab[0]= Resources.Load("HurtByRecovery/HurtByRecovery_Gem_Effect") as GameObject;
			break;
		case 3:
			_prefab[0]= Resources.Load("HurtByRecovery/HurtByRecovery_Gem_Effect") as GameObject;
			break;
		case 4:
			_prefab[0]= Resources.Load("HurtByRecovery/HurtByRecovery_Gem_Effect") as GameObject;
			break;
		case 5:
			_prefab[0]= Resources.Load("HurtByRecovery/HurtByRecovery_Gem_Effect") as GameObject;
			break;
		case 6:
			_prefab[0]= Resources.Load("HurtByRecovery/HurtByRecovery_Gem_Effect") as GameObject;
			break;
		}

		SkillInstance.fingerDownEvent += DorpDownFunc;
		SkillInstance.actualFingerUpEvent += ActualFingerUpFunc;

		_gameObject = new GameObject[1];
		// The effect is created inactive. During a restore it is shown after a two-second delay;
		// otherwise it is shown at once.
		_gameObject[0] = (GameObject.Instantiate(_prefab[0],new Vector3(),Quaternion.identity) as GameObject);

		ParentEffectToMySelf();

		_gameObject[0].SetActive(false);

		if(RestoreGameplay.isRestoring)
		{
			CoroutineControl.instance.StartCoroutine(DelayPlayEffect());
		}
		else
		{
			PlayEffect();
		}
	}

	IEnumerator DelayPlayEffect()
	{
		yield return new WaitForSeconds(2f);

		PlayEffect();
	}

	void PlayEffect()
	{
		_gameObject[0].SetActive(true);
	}

	void DorpDownFunc(int xIndex, int yIndex)
	{
		// Converts the touched cell to a linear index on a board six cells wide. For example, x 2,
		// y 1 gives 8.
		if(xIndex + yIndex * 6 == puzzleGem.pos)
		{
			ParentEffectToFakeCurrentGem();
		}
	}

	void ActualFingerUpFunc(int a)
	{
		ParentEffectToMySelf();
	}

	public void ParentEffectToFakeCurrentGem()
	{
		// The effect sits 1.5 units in front of the dragged gem on z, the same offset used in
		// ParentEffectToMySelf.
		Vector3 position = new Vector3(Puzzle.fakeCurrentGem.transform.position.x,
									Puzzle.fakeCurrentGem.transform.position.y,
									Puzzle.fakeCurrentGem.transform.position.z - 1.5f);

		_gameObject[0].transform.position = position;
		_gameObject[0].transform.parent = Puzzle.fakeCurrentGem.transform;
	}

	public void ParentEffectToMySelf()
	{
		Vector3 position = new Vector3(puzzleGem.transform.position.x,
									puzzleGem.transform.position.y,
									puzzleGem.transform.position.z - 1.5f);
			

		_gameObject[0].transform.position = position;
		_gameObject[0].transform.parent = puzzleGem.transform;
	}

	public override bool CanRemove(int type)
	{
		// Only removal types that have bit 64 set can remove this status.
		return (type & 64) != 0;
	}
}
