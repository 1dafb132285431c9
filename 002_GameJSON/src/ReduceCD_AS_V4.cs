/*
 * Implements an active skill that, once activated, waits for the next performPlayerAttack3Event
 * and then lowers the cooldowns of randomly drawn player monsters. Activate subscribes the handler
 * and fills the candidate array. It fills the array from SkillInstance.GetPlayerMonstersByType, or
 * from a GetPlayersObj when one was supplied. Load does the same when a save marks the skill as
 * active. The handler runs once. It draws players for each entry of the min/max lists and starts a
 * particle coroutine for each chosen player. It then unsubscribes and clears the activating flag,
 * which is the only state Save writes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReduceCD_AS_V4 : ActiveSkill
{
	/// <summary>
	/// Parallel lists read at the same index. Entry i gives the cooldown range and the player-count
	/// range for one draw, so all four need at least as many entries as _minCDReducedList.
	/// </summary>
	private OBDEZA.MIntArray _minCDReducedList;
	private OBDEZA.MIntArray _maxCDReducedList;
	private OBDEZA.MIntArray _minNumOfPlayerList;
	private OBDEZA.MIntArray _maxNumOfPlayerList;
	private PlayerMonsterInstance _playerMonsterInstance;
	private readonly PlayerMonsterGetType _type;
	private readonly int[] _args;
	private GetPlayersObj _getPlayersObj;
	/// <summary>
	/// Both arrays are filled on activation: by two identical queries, or with the same array when
	/// a GetPlayersObj is used.
	/// </summary>
	protected PlayerMonsterInstance[] availablePlayerMonsterInstance;
	protected PlayerMonsterInstance[] oriAvailablePlayerMonsterInstance;

	private SkillCondition _skillCondition;

	private Object effectPrefab = Resources.Load("MiniGame/chargePlayerPS_Whilte");

	private OBDEZA.MIntParam _e_isSlotMachineSkill = new OBDEZA.MIntParam();
	private bool _isSlotMachineSkill
	{
		get
		{
			return _e_isSlotMachineSkill.Value != 0;
		}
		set
		{
			_e_isSlotMachineSkill.Value = (value == true) ? 1 : 0;
		}
	}

	public ReduceCD_AS_V4(PlayerMonsterGetType type, int[] args,
		int[] minCDReducedList, int[] maxCDReducedList, int[] minNumOfPlayerList, int[] maxNumOfPlayerList,
		GetPlayersObj getPlayersObj = null, bool isSlotMachineSkill = false, SkillCondition skillCondition = null)
	{
		_type = type;
		_args = args;
		_minCDReducedList = new OBDEZA.MIntArray(minCDReducedList);
		_maxCDReducedList = new OBDEZA.MIntArray(maxCDReducedList);
		_minNumOfPlayerList = new OBDEZA.MIntArray(minNumOfPlayerList);
		_maxNumOfPlayerList = new OBDEZA.MIntArray(maxNumOfPlayerList);
		_getPlayersObj = getPlayersObj;
		_isSlotMachineSkill = isSlotMachineSkill;
		_skillCondition = skillCondition;
	}

	protected void Set(PlayerMonsterInstance playerMonsterInstance)
	{
		availablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance);
	}

	protected void SetOri(PlayerMonsterInstance playerMonsterInstance)
	{
		oriAvailablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance);
	}

	public override bool CheckCanUse()
	{
		return base.CheckCanUse();
	}

	/// <summary>
	/// True from Activate until the handler runs or the condition fails.
	/// </summary>
	private bool _activating;

	public void PerformPlayerAttack3Event()
	{
		// A condition that no longer holds ends the skill with no effect.
		if (_skillCondition != null && !_skillCondition.IsValid())
		{
			SkillInstance.performPlayerAttack3Event -= PerformPlayerAttack3Event;
			_activating = false;
			return;
		}
		// A working copy, so drawn players can be removed without touching the candidate array.
		var availablePlayersList = new List<PlayerMonsterInstance>();
		for (var i = 0; i < availablePlayerMonsterInstance.Length; i++)
		{
			availablePlayersList.Add(availablePlayerMonsterInstance[i]);
		}
		
		for (var i = 0; i < _minCDReducedList.Count; i++)
		{
			var playerList = new List<PlayerMonsterInstance>();
			var cdReduced = RandLib.Range(_minCDReducedList[i], _maxCDReducedList[i] + 1);
			var numOfPlayer = RandLib.Range(_minNumOfPlayerList[i], _maxNumOfPlayerList[i] + 1);
			// Drawn players leave the pool, so no player is picked twice across entries. With 5
			// candidates, an entry drawing 2 and then one drawing 4 leaves the second only 3.
			while (availablePlayersList.Count > 0 && playerList.Count < numOfPlayer)
			{
				var rePosition = RandLib.Range(0, availablePlayersList.Count);
				playerList.Add(availablePlayersList[rePosition]);
				availablePlayersList.RemoveAt(rePosition);
			}
			for (var j = 0; j < playerList.Count; j++)
			{
				CoroutineControl.instance.StartCoroutine(CreateNewLineParticle(playerList[j].myT.position, cdReduced, playerList[j]));
			}
		}
		// Unsubscribing makes the effect one-shot. The save marks the skill inactive while the
		// coroutines are still running.
		_activating = false;
		SkillInstance.performPlayerAttack3Event -= PerformPlayerAttack3Event;
		if (_skillCondition != null)
		{
			_skillCondition.DeActivate();
		}
		RestoreGameplay.SaveGame(false);
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		// The handler reads availablePlayerMonsterInstance, which is set just below, when the
		// event fires.
		SkillInstance.performPlayerAttack3Event += PerformPlayerAttack3Event;
		_activating = true;
		_playerMonsterInstance = playerMonster;
		if (_getPlayersObj == null)
		{
			Set(_playerMonsterInstance);
			SetOri(_playerMonsterInstance);
		}
		else
		{
			_getPlayersObj.SetPlayerMonsterInstance(_playerMonsterInstance);
			availablePlayerMonsterInstance = _getPlayersObj.Value;
			oriAvailablePlayerMonsterInstance = availablePlayerMonsterInstance;
		}
		if (_skillCondition != null)
		{
			_skillCondition.Activate(_playerMonsterInstance);
		}
		RestoreGameplay.SaveGame(false);
	}

	private IEnumerator CreateNewLineParticle(Vector3 finalPos, int reduceCDAmount, PlayerMonsterInstance pm = null)
	{
		// The flight starts at the caster, moved 10 units back on z.
		var pts = new Vector3(_playerMonsterInstance.myT.position.x, _playerMonsterInstance.myT.position.y, _playerMonsterInstance.myT.position.z - 10);
		var go = (GameObject)Object.Instantiate(effectPrefab, pts, Quaternion.identity);
		var t = go.transform;
		// x and y reach the target in 0.6 s, while z stays at the start depth.
		AniLib.Self_AniCurve((Vector3 v, ref bool isEnd) => t.position = v,
			new[] { new Keyframe(0, pts.x), new Keyframe(0.6f, finalPos.x, 5, 0) },
			new[] { new Keyframe(0, pts.y), new Keyframe(0.6f, finalPos.y, -5, 0) },
			new[] { new Keyframe(0, pts.z), new Keyframe(0.6f, pts.z) }).CreateEnd(
				AniEndAction.AutoDestroy, tt => {
					// On arrival the effect stops emitting and the target's passive fires. The
					// object is destroyed half a second later so its particles can fade.
					go.GetComponent<ParticleSystem>().Stop();
					if (pm != null)
					{
						pm.UsePassiveSkill();
					}
					Object.Destroy(go, 0.5f);
				});
		// Matches the 0.6 s curve, so the cooldown drops when the effect lands.
		yield return new WaitForSeconds(0.6f);
		pm.ReduceCD(reduceCDAmount, false, true);
		RestoreGameplay.SaveGame(false);
	}

	#region implemented abstract members of ActiveSkill

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Writes one slot, and Load must read exactly one at the same position.
		saveArray[saveArrayCounter++] = (_activating == true) ? 1 : 0;
	}

	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		_activating = (saveArray[saveArrayCounter++] == 1) ? true : false;
		// Only an active skill re-subscribes. It uses _defaultPlayerMonsterInstance as the caster,
		// since the caster itself isn't saved.
		if (_activating)
		{
			if (_skillCondition != null)
			{
				_skillCondition.Activate(_defaultPlayerMonsterInstance);
			}
			SkillInstance.performPlayerAttack3Event += PerformPlayerAttack3Event;
			_playerMonsterInstance = _defaultPlayerMonsterInstance;
			if (_getPlayersObj == null)
			{
				Set(_playerMonsterInstance);
				SetOri(_playerMonsterInstance);
			}
			else
			{
				_getPlayersObj.SetPlayerMonsterInstance(_playerMonsterInstance);
				availablePlayerMonsterInstance = _getPlayersObj.Value;
				oriAvailablePlayerMonsterInstance = availablePlayerMonsterInstance;
			}
		}
	}

	#endregion
}
