/*
 * Shows the second power-gem effect on a puzzle gem while this status is active. The prefab is
 * loaded in the constructor; each activation or load creates a new instance and attaches it to the
 * gem, and deactivation destroys it. Unlike PowerGemStatus, deactivation here does not remove the
 * status from the gem itself.
 */
using UnityEngine;

public class PowerGemStatus2 : GemStatus
{
	private GameObject[] _prefab ;
	private GameObject[] _gameObject ;

	public PowerGemStatus2 ():base()
	{
		// Index 4 separates this status from PowerGemStatus and PowerGemStatus3.
		_index = 4;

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
		// The effect object is not saved, so loading runs the same creation step as activating.
		ActualActivate();
	}

	protected override void _DeActivate()
	{
		base._DeActivate();

		// Destroys each non-null effect; a null array means no effect was ever created.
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
		// Created at the origin first; ParentEffectToMySelf then moves it onto the gem.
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
		// Sits 1.5 units along negative z from the gem and becomes its child, so it moves and is
		// destroyed with it.
		Vector3 temp                                = new Vector3(puzzleGem.transform.position.x,puzzleGem.transform.position.y,puzzleGem.transform.position.z - 1.5f);
		_gameObject[0].transform.position           = temp;
		_gameObject[0].transform.parent             = puzzleGem.transform;
	}

	/// <summary>
	/// Bit 64 of the removal mask is the only bit that allows this status to be removed.
	/// </summary>
	public override bool CanRemove(int type){ return ((type & 64) != 0); }

}
