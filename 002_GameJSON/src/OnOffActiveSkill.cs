using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An active skill pressed once to switch its effect on and again to switch it off. Skills of the
/// same OnOffASGroup exclude each other: activatedGroup and activatedSkillPlayerIndex (kept
/// aligned) hold which groups are on and which team slot switched each on. Subclasses supply
/// ActivateToOn/ActivateToOff; ActivateToOffAction runs only when the player switches the skill
/// off (not when it is forced off).
/// </summary>
public abstract class OnOffActiveSkill : ActiveSkill
{
	/// <summary>The groups of on/off skills; one skill of a group can be on at a time.</summary>
	public enum OnOffASGroup
	{
		None = 0,
		AccumulateDamageThenAttack,
		AddAdditionalCombo_OnOff,
		AddSelfAttackToDefence_OnOff,
		AddSelfAttackToOtherAttack_OnOff,
		AttackBaseOnAccumulatedCombo,
		AugmentComboEffectAS,
		ChangePuzzleGemEveryRound_OnOff,
		CollectGemPower,
		ComboAttackOnOffAs,
		DropHeartToDropOtherOnOffAS,
		Element1AlsoActAsElement2_OnOff,
		ExtraAttackOnOffAS,
		HurtSelfIncreaseSelfAttackOnOff,
		IncreaseDropChance,
		IncreaseEnemyAndSelfAttackAS,
		IncreaseMoveGemTimeOnOffAS,
		RandomControl,
		RecordPosAndErase,
		StartMovePos,
		ZeroRecoverAddAttackOnOffAS,
	}

	public static List<OnOffASGroup> activatedGroup = new List<OnOffASGroup>();
	public static List<int> activatedSkillPlayerIndex = new List<int>();
	/// <summary>The on/off skills now on, with the monster that switched each on.</summary>
	static readonly List<OnOffActiveSkill> onSkills = new List<OnOffActiveSkill>();
	/// <summary>Number of effects in force that stop on/off skills from being pressed.</summary>
	static int blockCount;

	public OnOffASGroup onOffASGroup;
	public IconIndex onIconIndex;
	/// <summary>True when the player may switch the skill off at any time.</summary>
	public bool canOffAnyTime;
	/// <summary>Skill run when the player switches this one off.</summary>
	public ActiveSkill _offActiveSkill;
	/// <summary>Rounds of cooldown taken off the monster when the player switches the skill off.</summary>
	public int _cdReduceAmount;
	public PlayerMonsterGetType _type;
	public int[] _args;
	/// <summary>Status grouping numbers of the skill's effect.</summary>
	public int[] grouping;
	public PlayerMonsterInstance[] availablePlayerMonsterInstance;
	public PlayerMonsterInstance[] oriAvailablePlayerMonsterInstance;

	bool _isOn;
	PlayerMonsterInstance _onPlayer;

	protected OnOffActiveSkill(PlayerMonsterGetType type = PlayerMonsterGetType.WHOLE_TEAM, int[] args = null)
	{
		_type = type;
		_args = args;
	}

	public bool isOn
	{
		get { return _isOn; }
	}

	protected virtual void ActivateToOn(PlayerMonsterInstance playerMonster)
	{
	}
	protected virtual void ActivateToOff()
	{
	}

	/// <summary>
	/// Runs when the player switches the skill off by pressing it (after ActivateToOff).
	/// </summary>
	protected virtual void ActivateToOffAction()
	{
	}

	public static void BlockOnoffSkill()
	{
		blockCount++;
	}

	public static void UnBlockOnoffSkill()
	{
		blockCount = Mathf.Max(0, blockCount - 1);
	}

	/// <summary>Not while on/off skills are blocked.</summary>
	public override bool CheckCanUse()
	{
		return blockCount == 0 && base.CheckCanUse();
	}

	/// <summary>True when a skill of the group is on.</summary>
	public static bool Contains(OnOffASGroup group)
	{
		return activatedGroup.Contains(group);
	}

	/// <summary>True when a skill of this skill's group is on.</summary>
	public bool isSameTypeActive()
	{
		return activatedGroup.Contains(onOffASGroup);
	}

	public ActiveSkill GetOffActiveSkill()
	{
		return _offActiveSkill;
	}

	/// <summary>The monsters the effect works on, picked by the skill's type around the caster.</summary>
	public void Set(PlayerMonsterInstance playerMonster)
	{
		availablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonster, GetPlayersOption.None);
	}

	/// <summary>Keeps the first selection, to put back after the effect changes it.</summary>
	public void SetOri(PlayerMonsterInstance playerMonster)
	{
		oriAvailablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonster, GetPlayersOption.None);
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		Activate(playerMonster.arrayIndex);
	}

	/// <summary>
	/// The press on the skill of the monster at playerArrayIndex: switches the skill off when its
	/// group is on for that monster, else switches the group's other skill off and this one on.
	/// </summary>
	public virtual void Activate(int playerArrayIndex)
	{
		int index = activatedGroup.IndexOf(onOffASGroup);
		if (index != -1)
		{
			int holder = activatedSkillPlayerIndex[index];
			if (holder == playerArrayIndex && _isOn)
			{
				PlayerMonsterInstance player = Labyrinth.LevelPlayerMonster[playerArrayIndex];
				ForceActivateToOff();
				ActivateToOffAction();
				if (_offActiveSkill != null)
				{
					_offActiveSkill.Activate(player);
				}
				if (_cdReduceAmount > 0)
				{
					player.ReduceCD(_cdReduceAmount);
				}
				return;
			}
			OnOffActiveSkill other = onSkills.Find(s => s.onOffASGroup == onOffASGroup);
			if (other != null)
			{
				other.ForceActivateToOff();
			}
			else
			{
				activatedGroup.RemoveAt(index);
				activatedSkillPlayerIndex.RemoveAt(index);
			}
		}
		ForceActivateToOn(Labyrinth.LevelPlayerMonster[playerArrayIndex]);
	}

	/// <summary>Switches the skill on for the monster, whatever the group holds.</summary>
	public void ForceActivateToOn(PlayerMonsterInstance playerMonster)
	{
		if (_isOn)
		{
			return;
		}
		_isOn = true;
		_onPlayer = playerMonster;
		_defaultPlayerMonsterInstance = playerMonster;
		onSkills.Add(this);
		if (!activatedGroup.Contains(onOffASGroup))
		{
			activatedGroup.Add(onOffASGroup);
			activatedSkillPlayerIndex.Add(playerMonster.arrayIndex);
		}
		DisplayOnIcon();
		ActivateToOn(playerMonster);
	}

	/// <summary>Switches the skill off without the player's off action.</summary>
	public void ForceActivateToOff()
	{
		if (!_isOn)
		{
			return;
		}
		_isOn = false;
		onSkills.Remove(this);
		int index = activatedGroup.IndexOf(onOffASGroup);
		if (index != -1 && !onSkills.Exists(s => s.onOffASGroup == onOffASGroup))
		{
			activatedGroup.RemoveAt(index);
			activatedSkillPlayerIndex.RemoveAt(index);
		}
		DisplayOffIcon();
		ActivateToOff();
		_onPlayer = null;
	}

	/// <summary>Switches every on/off skill off (statuses cleared, battle reset).</summary>
	public static void DeActivateAll()
	{
		foreach (OnOffActiveSkill skill in onSkills.ToArray())
		{
			skill.ForceActivateToOff();
		}
		activatedGroup.Clear();
		activatedSkillPlayerIndex.Clear();
	}

	/// <summary>Switches off the on/off skill the monster switched on.</summary>
	public static void DeActivateThis(PlayerMonsterInstance playerMonster)
	{
		foreach (OnOffActiveSkill skill in onSkills.ToArray())
		{
			if (skill._onPlayer == playerMonster)
			{
				skill.ForceActivateToOff();
			}
		}
	}

	/// <summary>
	/// Creates the skill's "on" icon on the monster, hidden until the skill is switched on.
	/// </summary>
	public void CreateIcon(PlayerMonsterInstance playerMonster)
	{
		playerMonster.onOffActiveSkillT = Icon.Create(playerMonster.myT, onIconIndex, IconAnchor.MiddleCenter).transform;
		playerMonster.onOffActiveSkillT.localPosition = new Vector3(0.2f, 0.18f, GUILib.getLayerZPos(GUIDepthLayer.textLayer) - playerMonster.myT.position.z);
		playerMonster.onOffActiveSkillT.GetComponent<Icon>().SetVisibility(false);
	}

	/// <summary>Shows the "on" icon on the monster that switched the skill on.</summary>
	public void DisplayOnIcon()
	{
		PlayerMonsterInstance player = _onPlayer ?? _defaultPlayerMonsterInstance;
		if (player == null)
		{
			return;
		}
		if (player.onOffActiveSkillT == null)
		{
			CreateIcon(player);
		}
		player.onOffActiveSkillT.GetComponent<Icon>().SetVisibility(true);
	}

	public void DisplayOffIcon()
	{
		PlayerMonsterInstance player = _onPlayer ?? _defaultPlayerMonsterInstance;
		if (player != null && player.onOffActiveSkillT != null)
		{
			player.onOffActiveSkillT.GetComponent<Icon>().SetVisibility(false);
		}
	}

	/// <summary>Saves whether the skill is on and for which slot, then the subclass's state.</summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = _isOn ? 1 : 0;
		saveArray[saveArrayCounter++] = _onPlayer != null ? _onPlayer.arrayIndex : -1;
		_Save(saveArray, ref saveArrayCounter);
	}

	/// <summary>Reads what Save wrote; a skill saved on is switched on again for its slot.</summary>
	public override void Load(int[] saveArray, ref int saveArrayCounter)
	{
		bool wasOn = saveArray[saveArrayCounter++] == 1;
		int playerIndex = saveArray[saveArrayCounter++];
		_Load(saveArray, ref saveArrayCounter);
		if (wasOn && playerIndex >= 0 && playerIndex < Labyrinth.LevelPlayerMonster.Count)
		{
			ForceActivateToOn(Labyrinth.LevelPlayerMonster[playerIndex]);
		}
	}

	public virtual void _Save(int[] _intArray, ref int _intArrayCounter)
	{
	}

	public virtual void _Load(int[] _intArray, ref int _intArrayCounter)
	{
	}
}
