/*
 * Attaches the same effect prefab as PowerGemStatus2 to a puzzle gem, under its own status index.
 * The effect is created on activation and again on load because it is not saved, then destroyed on
 * deactivation. As in PowerGemStatus2, deactivation does not remove the status from the gem.
 */
using UnityEngine;

public class PowerGemStatus3 : GemStatus
{
	private GameObject[] _prefab ;
	private GameObject[] _gameObject ;

	public PowerGemStatus3 ():base()
	{
		// Index 10 keeps this separate from PowerGemStatus2, although both load the same prefab.
		_index = 10;

		_prefab                                            = new GameObject[1];
		_prefab[0]                                         = Resources.Load("ActiveSkill/SOOnOff_PowerGem2_Effect") as GameObject;

	}

	protected override void _Activate()
	{
		base._Activate();
		ActualActivate();
	}

	protected override void _Load(int[] saveArray, ref int saveArrayCounter)
	{
		base._Load (saveArray, ref saveArrayCounter);
		// Rebuilds the effect after the base class restores its saved state.
		ActualActivate();
	}

	protected override void _DeActivate()
	{
		base._DeActivate();

		// A null array means the status was deactivated before any effect existed.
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
	}

	private void ActualActivate()
	{
		_gameObject                                         = new GameObject[1];
		// Created at the origin, then moved and parented onto the gem by ParentEffectToMySelf.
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
		// Offset of 1.5 units along negative z, with the gem as parent.
		Vector3 temp                                = new Vector3(puzzleGem.transform.position.x,puzzleGem.transform.position.y,puzzleGem.transform.position.z - 1.5f);
		_gameObject[0].transform.position           = temp;
		_gameObject[0].transform.parent             = puzzleGem.transform;
	}

	/// <summary>
	/// Only a removal type with bit 64 set can clear this status.
	/// </summary>
	public override bool CanRemove(int type){ return ((type & 64) != 0); }

}
