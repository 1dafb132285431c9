/*
 * Shows a visual effect on a puzzle gem while this status is active. The effect prefab is loaded
 * in the constructor, created again on each activation or load (the spawned object itself is not
 * saved), and attached to the gem slightly in front of it. Deactivation destroys the effect and
 * also removes the status from the gem.
 */
using UnityEngine;

public class PowerGemStatus : GemStatus
{
	private GameObject[] _prefab ;
	private GameObject[] _gameObject ;

	public PowerGemStatus ():base()
	{
		// Index 1 distinguishes this status from the other gem statuses.
		_index = 1;

		_prefab                                            = new GameObject[1];
		_prefab[0]                                         = Resources.Load("ActiveSkill/SOOnOff_PowerGem_Effect") as GameObject;

	}

	protected override void _Activate()
	{
		base._Activate();
		ActualActivate();
	}

	protected override void _Load(int[] saveArray, ref int saveArrayCounter)
	{
		base._Load (saveArray, ref saveArrayCounter);
		// The spawned effect is not part of save data, so it is rebuilt after the base class
		// restores its state.
		ActualActivate();
	}

	protected override void _DeActivate()
	{
		base._DeActivate();

		if(_gameObject != null)
		{
			for(int cnt = 0; cnt < _gameObject.Length;cnt++)
			{
				if(_gameObject[cnt] != null)
				{
					GameObject.Destroy(_gameObject[cnt]);
				}
			}
		}
		// Removal by type drops every PowerGemStatus on the gem, not just this instance.
		puzzleGem.RemoveStatus<PowerGemStatus>();
	}

	private void ActualActivate()
	{
		// A new array is made each time, so any earlier effect held by the old array is no longer
		// reached by _DeActivate.
		_gameObject                                         = new GameObject[1];
		_gameObject[0]                                      = GameObject.Instantiate(_prefab[0],new Vector3(),Quaternion.identity) as GameObject;

		ParentEffectToMySelf();
	}

	/// <summary>
	/// for debug, shouldn't be used
	/// </summary>
	public void ParentEffectToFakeCurrentGem()
	{
		Vector3 temp                                = new Vector3(Puzzle.fakeCurrentGem.transform.position.x,Puzzle.fakeCurrentGem.transform.position.y,Puzzle.fakeCurrentGem.transform.position.z - 1.5f);
		_gameObject[0].transform.position           = temp;
		_gameObject[0].transform.parent             = Puzzle.fakeCurrentGem.transform;
	}

	public void ParentEffectToMySelf()
	{
		// Offsets the effect 1.5 units along negative z from the gem and parents it so it follows
		// the gem.
		Vector3 temp                                = new Vector3(puzzleGem.transform.position.x,puzzleGem.transform.position.y,puzzleGem.transform.position.z - 1.5f);
		_gameObject[0].transform.position           = temp;
		_gameObject[0].transform.parent             = puzzleGem.transform;
	}

	/// <summary>
	/// Removable only when bit 64 is set in the removal type mask, e.g. type 64 or 65 yes, 32 no.
	/// </summary>
	public override bool CanRemove(int type){ return ((type & 64) != 0); }

}
