using UnityEngine;

/// <summary>
/// A detonation bomb on a gem (put on by the bomb enemy attributes): the gem carries the bomb
/// icon and cannot be changed by skills while the bomb is on; damagePercent is the share of the
/// player's HP the bomb takes when it goes off. Saved as the percent x 100.
/// </summary>
public class DetonationGemStatus : GemStatus
{
	/// <summary>Icon slot of the bomb on the gem.</summary>
	public const int BombIconSlot = 13;

	private float _damagePercent;

	public DetonationGemStatus()
	{
		_index = BombIconSlot;
	}

	public DetonationGemStatus(float damagePercent)
	{
		_index = BombIconSlot;
		_damagePercent = damagePercent;
	}

	protected override void _Activate()
	{
		base._Activate();
		ActualActivate();
	}

	private void ActualActivate()
	{
		if (puzzleGem == null)
		{
			return;
		}
		puzzleGem.cannotBeChangedBySkill.SetTrue(this);
		puzzleGem.AppendIcon(MaterialLib.puzzleMat, _index, new Vector3(0f, 0f, -1f), Vector3.zero, Vector3.one, false, true, false);
	}

	protected override void _DeActivate()
	{
		base._DeActivate();
		if (puzzleGem != null)
		{
			puzzleGem.cannotBeChangedBySkill.SetFalse(this);
			puzzleGem.DestroyAppendIcon(_index);
		}
	}

	protected override void _Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = Mathf.RoundToInt(_damagePercent * 100f);
	}

	protected override void _Load(int[] saveArray, ref int saveArrayCounter)
	{
		base._Load(saveArray, ref saveArrayCounter);
		_damagePercent = saveArray[saveArrayCounter++] / 100f;
		ActualActivate();
	}
}
