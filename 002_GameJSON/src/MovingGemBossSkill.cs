using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss skill that leaves a trail (fire, or slime when stopRepeatMove) on every cell the player's
/// gem passes. Passing a cell of the trail again hurts the player by repeatDamage (or stops the
/// move for slime). At most maxNum cells keep a trail; the oldest one is dropped first. The trail
/// is cleared when the move ends. useAsWaveSkill gives the wave-skill icon; nothing settles delayRound
/// (every caller passes 0).
/// </summary>
public class MovingGemBossSkill : MovingGemBossSkillParent
{
	readonly bool _hurtOnFirstTouch;
	List<GameObject> _trailGO = new List<GameObject>();

	public MovingGemBossSkill(float repeatDamage, bool stopRepeatMove, int maxNum, bool hurtOnFirstTouch, int type, bool useAsWaveSkill = false, int waveSkillIconId = 0, int delayRound = 0)
		: base(repeatDamage, stopRepeatMove, maxNum, type)
	{
		_hurtOnFirstTouch = hurtOnFirstTouch;
		if (useAsWaveSkill && waveSkillIconId != 0)
		{
			WaveSkillIconId = waveSkillIconId;
		}
		recordIndex = new List<int>();
	}

	protected override void _Activate()
	{
		if (recordIndex == null) recordIndex = new List<int>();
		recordIndex.Clear();
		SkillInstance.movingGemEvent += MovingGemFunc;
		SkillInstance.fingerUpEvent += FinishMoveGemFunc;
		if (_enemyInstance != null)
		{
			_enemyInstance.DisplayBossIcon(_stopRepeatMove ? IconIndex.ICON195 : IconIndex.ICON016);
		}
	}

	protected override void _DeActivate()
	{
		SkillInstance.movingGemEvent -= MovingGemFunc;
		SkillInstance.fingerUpEvent -= FinishMoveGemFunc;
		ClearTrail();
	}

	void MovingGemFunc(int xIndex, int yIndex, ref bool instantStop)
	{
		int index = xIndex + yIndex * 6;
		if (recordIndex.Contains(index))
		{
			if (_stopRepeatMove)
			{
				Stop(ref instantStop);
			}
			else if (_repeatDamage > 0)
			{
				Hurt(ref instantStop);
			}
			return;
		}
		if (_hurtOnFirstTouch && _repeatDamage > 0 && !_stopRepeatMove)
		{
			Hurt(ref instantStop);
		}
		recordIndex.Add(index);
		if (mucusGroup == null)
		{
			mucusGroup = new GameObject("MovingGemBossSkillTrail");
		}
		GameObject prefab = recordIndex.Count == 1 ? mucus1 : mucus2;
		GameObject go = null;
		if (prefab != null && index < PuzzleGem.positions.Length)
		{
			go = Object.Instantiate(prefab, PuzzleGem.positions[index] + new Vector3(0, 0, -5), Quaternion.identity) as GameObject;
			if (go != null) go.transform.parent = mucusGroup.transform;
		}
		_trailGO.Add(go);
		// Only the newest _maxNum cells keep their trail.
		while (_maxNum > 0 && recordIndex.Count > _maxNum)
		{
			recordIndex.RemoveAt(0);
			if (_trailGO[0] != null) GameObject.Destroy(_trailGO[0]);
			_trailGO.RemoveAt(0);
		}
	}

	void FinishMoveGemFunc()
	{
		ClearTrail();
	}

	void ClearTrail()
	{
		recordIndex.Clear();
		_trailGO.Clear();
		if (mucusGroup != null)
		{
			RemoveEffect();
		}
	}
}
