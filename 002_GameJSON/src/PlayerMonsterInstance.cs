using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One team member in battle (a component Labyrinth adds per member, Labyrinth.LevelPlayerMonster): its
/// numbers (mData), where it sits on the team (_team, arrayIndex), its icon, its active skills and their
/// cooldowns, the power it gathers and shows, its attack state, the blocks and statuses enemies and skills put
/// on it.
/// </summary>
public class PlayerMonsterInstance : MonoBehaviour
{
	/// <summary>
	/// Kinds of trouble a player can carry, named where no other id fits.
	/// </summary>
	public static class Attribute
	{
		public const int UnKnown = 99;
	}

	/// <summary>
	/// Columns on the battle field (team slots 0-4 and the helper's 5).
	/// </summary>
	private const int TEAM_COLUMNS = 6;

	/// <summary>
	/// Size of a monster icon, in pixels of the battle layout, per column it takes.
	/// </summary>
	private const int MONSTER_PIC_SIZE = 106;

	public static GamePlay gamePlay;

	private static int _uniqueIDCounter;

	public PlayerMonsterData mData;

	/// <summary>
	/// The first team column the monster stands on (a wide monster takes the next ones too).
	/// </summary>
	public int _team;

	/// <summary>
	/// Its place in Labyrinth.LevelPlayerMonster.
	/// </summary>
	public int arrayIndex;

	/// <summary>
	/// A number no other monster of this run has (used as a key by skills).
	/// </summary>
	public int uniqueID;

	public int monsterPicSize;

	/// <summary>
	/// Height of the point enemies aim at, over the icon's centre.
	/// </summary>
	public int aimFaceHeight;

	public Transform myT;

	public Renderer playerMonsterR;

	public CardIcon cardIcon;

	/// <summary>
	/// The power digits over the icon.
	/// </summary>
	public JText mText;

	public ParticleSystem attackEffect;

	public ActiveSkill[] overrideActiveSkills = new ActiveSkill[0];

	public PassiveSkill2 overrideAwakeningPassiveSkill;

	public PassiveSkill2[] overrideFeverSpecialCraftPassiveSkills;

	public GameObject SpecialDragonCraftIcon;

	public Transform onOffActiveSkillT;

	public PlayerStatus singlePlayerStatus;

	public Transform singlePlayerStatusT;

	/// <summary>
	/// While true the cooldowns do not count down.
	/// </summary>
	public ManagedBool freezeCDCountDown = new ManagedBool(false);

	public ManagedBool playerCanUseSkill = new ManagedBool(true);

	public ManagedBool haveExtraAttack = new ManagedBool(false);

	public ManagedBool considerEnemyDefence = new ManagedBool(true);

	/// <summary>
	/// The extra attacks the monster makes after its own this round.
	/// </summary>
	public List<ExtraAttackData> extraAttackElement = new List<ExtraAttackData>();

	public bool blockAttackThisRound;

	public bool isAlwaysFullAttack;

	/// <summary>
	/// True when the monster chooses one of its skills instead of switching between them.
	/// </summary>
	public bool isChooseSkillType;

	public float healHPByEatGemThisRound;

	private bool _hadAttack;

	private int _blockRound;

	private MonsterEffectProperty _overrideEffectProperty;

	private readonly Dictionary<EnemyAttributeType, float> _blockEARates = new Dictionary<EnemyAttributeType, float>();

	private GameObject[] _overrideSkillHintObjs = new GameObject[0];

	private bool _overrideSkillEffectEnabled;

	private bool _skillReadyShown;

	/// <summary>
	/// Sets the monster up from its data at team slot index; deltaSlotCorrection is how many columns the
	/// wide monsters before it added. Returns how many more columns this one takes.
	/// </summary>
	public int Init(PlayerMonsterData data, int index, int deltaSlotCorrection)
	{
		mData = data;
		uniqueID = ++_uniqueIDCounter;
		int width = data.widthPortion < 1 ? 1 : data.widthPortion;
		_team = Mathf.Min(index + deltaSlotCorrection, TEAM_COLUMNS - width);
		monsterPicSize = MONSTER_PIC_SIZE * width;
		aimFaceHeight = monsterPicSize / 2;
		myT = CreateGameplayMonsterIcon(data.mData);
		myT.parent = transform;
		myT.localPosition = new Vector3((_team + (width - 1) * 0.5f - (TEAM_COLUMNS - 1) * 0.5f) * MONSTER_PIC_SIZE / 100f, 0f, 0f);
		cardIcon = myT.GetComponent<CardIcon>();
		playerMonsterR = myT.GetComponentInChildren<Renderer>();
		mText = Instantiate(GUILibObject.jTextPrefab);
		mText.name = "Power";
		mText.transform.parent = myT;
		mText.fixedColor = data.mElement;
		GameObject effectGO = new GameObject("AttackEffect");
		effectGO.transform.parent = myT;
		attackEffect = effectGO.AddComponent<ParticleSystem>();
		return width - 1;
	}

	/// <summary>
	/// The icon of a card as the battle shows it (its CardIcon; the caller scales and places it).
	/// </summary>
	public static Transform CreateGameplayMonsterIcon(Card card)
	{
		CardIcon icon = CardIcon.Create(card, null);
		icon.name = "GameplayMonsterIcon_" + card.monsterId;
		return icon.transform;
	}

	/// <summary>
	/// The team columns the monster stands on.
	/// </summary>
	public int[] PositionsAtTeam()
	{
		int width = mData.widthPortion < 1 ? 1 : mData.widthPortion;
		int[] positions = new int[width];
		for (int i = 0; i < width; i++)
		{
			positions[i] = _team + i;
		}
		return positions;
	}

	#region attack

	public MonsterEffectProperty GetMonsterEffectProperty()
	{
		if (_overrideEffectProperty != null)
		{
			return _overrideEffectProperty;
		}
		return MonsterEffectPropertyManager.GetInstance().GetMonsterEffectProperty(mData.id);
	}

	/// <summary>
	/// Makes the monster attack with another look (null or its own property: back to its own).
	/// </summary>
	public void OverrideEffectProperty(MonsterEffectProperty property)
	{
		_overrideEffectProperty = property;
		PlayerAttackEffectManager.GetInstance().LoedEffect(GetMonsterEffectProperty().GetAttackEffectType());
	}

	/// <summary>
	/// Makes the monster attack with the look the table gives this id (another monster's, or a special one).
	/// </summary>
	public void OverrideEffectProperty(int effectPropertyId)
	{
		OverrideEffectProperty(MonsterEffectPropertyManager.GetInstance().GetMonsterEffectProperty(effectPropertyId));
	}

	public PlayerAttackEffect GetPlayerAttackEffect()
	{
		MonsterAttackEffectType type = GetMonsterEffectProperty().GetAttackEffectType();
		PlayerAttackEffectManager.GetInstance().LoedEffect(type);
		return PlayerAttackEffectManager.GetInstance().GetPlayerAttackEffect(type);
	}

	public void SetHadAttack(bool hadAttack)
	{
		_hadAttack = hadAttack;
	}

	public bool HadAttack()
	{
		return _hadAttack;
	}

	/// <summary>
	/// The attack's hits are over: the power it used is spent.
	/// </summary>
	public void EndAttack()
	{
		mData.mAimPower = 0f;
		JumpDigital();
	}

	/// <summary>
	/// A magic ball brought power to the monster.
	/// </summary>
	public void GainPower(float power)
	{
		mData.mAimPower += power;
		JumpDigital();
	}

	/// <summary>
	/// Shows the power the monster holds now over its icon (nothing when it holds none).
	/// </summary>
	public void JumpDigital()
	{
		if (mText == null)
		{
			return;
		}
		int power = Mathf.RoundToInt(mData.mAimPower);
		mText.text = power > 0 ? power.ToString() : string.Empty;
	}

	/// <summary>
	/// The monster's passive skill worked this round: its power display is refreshed to show it.
	/// </summary>
	public void UsePassiveSkill()
	{
		JumpDigital();
	}

	/// <summary>
	/// Shows the monster in the colour of this element.
	/// </summary>
	public void SetBorder(int element)
	{
		if (mText != null)
		{
			mText.fixedColor = element;
		}
	}

	/// <summary>
	/// A combo of numEaten gems (numEatenLv2 strong ones) of element was eaten over this monster's column: a
	/// magic ball brings this monster the power, as Labyrinth.EatGem does for the monsters of the element.
	/// </summary>
	public void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (numEaten <= 0)
		{
			return;
		}
		float magnitude = Labyrinth.GemMagnitude(numEaten, numEatenLv2, percent, additonalPercentToMagnitude);
		BriviriaParticleBank.instance.GetMagicBall(element).InitChargePlayer(myT.position, pos, mData.mAttack * magnitude, this);
	}

	/// <summary>
	/// The first look at the board this round found a shape over this monster: its skill state is shown
	/// again.
	/// </summary>
	public void FinishFirstDetectionFunc()
	{
		ResetSkillDisplay();
	}

	#endregion

	#region active skill cooldown

	private bool HasSkills
	{
		get { return mData != null && mData.overrideActiveSkillCD != null && mData.overrideActiveSkillCD.Length > 0; }
	}

	/// <summary>
	/// Brings each skill's cooldown down by round (never under 0, never over its total). Nothing changes
	/// while the cooldowns are frozen unless ignoreFreeze; with maxCdEqualOrAbove above 0 only skills whose
	/// total cooldown is at least that are charged.
	/// </summary>
	public void ReduceCD(int round, bool showEffect = true, bool ignoreFreeze = false, int maxCdEqualOrAbove = -1)
	{
		if (!HasSkills)
		{
			return;
		}
		if (freezeCDCountDown.isTrue && !ignoreFreeze)
		{
			round = 0;
		}
		bool becameReady = false;
		for (int i = 0; i < mData.overrideActiveSkillCD.Length; i++)
		{
			if (maxCdEqualOrAbove > 0 && mData.overrideActiveSkillTotalCD[i] < maxCdEqualOrAbove)
			{
				continue;
			}
			int before = mData.overrideActiveSkillCD[i];
			int after = Mathf.Clamp(before - round, 0, Mathf.Max(0, mData.overrideActiveSkillTotalCD[i]));
			mData.overrideActiveSkillCD[i] = after;
			if (before > 0 && after == 0)
			{
				becameReady = true;
			}
		}
		if (becameReady && showEffect)
		{
			_skillReadyShown = false;
		}
		ResetSkillDisplay();
	}

	/// <summary>
	/// Shortens every skill's full cooldown by round (to at least 1).
	/// </summary>
	public void ReduceTotalCD(int round)
	{
		if (!HasSkills)
		{
			return;
		}
		for (int i = 0; i < mData.overrideActiveSkillTotalCD.Length; i++)
		{
			mData.overrideActiveSkillTotalCD[i] = Mathf.Max(1, mData.overrideActiveSkillTotalCD[i] - round);
		}
	}

	/// <summary>
	/// Every skill ready at once, with the charge shown.
	/// </summary>
	public void MakeCDZeroWithEffect()
	{
		if (!HasSkills)
		{
			return;
		}
		for (int i = 0; i < mData.overrideActiveSkillCD.Length; i++)
		{
			mData.overrideActiveSkillCD[i] = 0;
		}
		_skillReadyShown = false;
		ResetSkillDisplay();
	}

	public bool IsAllCDZero()
	{
		if (!HasSkills)
		{
			return true;
		}
		for (int i = 0; i < mData.overrideActiveSkillCD.Length; i++)
		{
			if (mData.overrideActiveSkillCD[i] > 0)
			{
				return false;
			}
		}
		return true;
	}

	public bool IsAnyCDZero()
	{
		if (!HasSkills)
		{
			return false;
		}
		for (int i = 0; i < mData.overrideActiveSkillCD.Length; i++)
		{
			if (mData.overrideActiveSkillCD[i] <= 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when every skill the monster has is charged (none left to fill).
	/// </summary>
	public bool IsAllCDFull()
	{
		if (!HasSkills)
		{
			return true;
		}
		for (int i = 0; i < mData.overrideActiveSkillCD.Length; i++)
		{
			if (overrideActiveSkills != null && i < overrideActiveSkills.Length && overrideActiveSkills[i] == null)
			{
				continue;
			}
			if (mData.overrideActiveSkillCD[i] > 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The skills lost their charge: every cooldown starts again from its total.
	/// </summary>
	public void ResetSkillLogic()
	{
		if (!HasSkills)
		{
			return;
		}
		for (int i = 0; i < mData.overrideActiveSkillCD.Length; i++)
		{
			mData.overrideActiveSkillCD[i] = mData.overrideActiveSkillTotalCD[i];
		}
		if (mData.isMPSystem)
		{
			mData.mMP = 0;
		}
	}

	/// <summary>
	/// Shows whether a skill can be used now (a ready skill glows once).
	/// </summary>
	public void ResetSkillDisplay()
	{
		bool ready = CanUseAnySkill();
		if (!ready)
		{
			_skillReadyShown = false;
		}
		else if (!_skillReadyShown)
		{
			_skillReadyShown = true;
		}
		if (onOffActiveSkillT != null)
		{
			onOffActiveSkillT.gameObject.SetActive(ready);
		}
	}

	/// <summary>
	/// Shows whether the MP skill can be used now (MP full).
	/// </summary>
	public void ResetMPSkillDisplay()
	{
		ResetSkillDisplay();
	}

	private bool CanUseAnySkill()
	{
		if (_blockRound > 0 || playerCanUseSkill.isFalse || !HasSkills)
		{
			return false;
		}
		if (mData.isMPSystem)
		{
			return mData.mTotalMP > 0 && mData.mMP >= mData.mTotalMP;
		}
		return IsAnyCDZero();
	}

	public void AddMP(int mp)
	{
		mData.mMP = Mathf.Clamp(mData.mMP + mp, 0, Mathf.Max(mData.mMP, mData.mTotalMP));
		ResetMPSkillDisplay();
	}

	/// <summary>
	/// The on/off skill among the monster's skills, or null.
	/// </summary>
	public OnOffActiveSkill GetOnOffSkill()
	{
		if (overrideActiveSkills == null)
		{
			return null;
		}
		for (int i = 0; i < overrideActiveSkills.Length; i++)
		{
			OnOffActiveSkill onOff = overrideActiveSkills[i] as OnOffActiveSkill;
			if (onOff != null)
			{
				return onOff;
			}
		}
		return null;
	}

	/// <summary>
	/// Marks that the monster has skillCount skills to switch between.
	/// </summary>
	public void AddOverrideSkillHintObj(int skillCount)
	{
		for (int i = 0; i < _overrideSkillHintObjs.Length; i++)
		{
			if (_overrideSkillHintObjs[i] != null)
			{
				Destroy(_overrideSkillHintObjs[i]);
			}
		}
		_overrideSkillHintObjs = new GameObject[skillCount];
		for (int i = 0; i < skillCount; i++)
		{
			_overrideSkillHintObjs[i] = new GameObject("OverrideSkillHint" + i);
			_overrideSkillHintObjs[i].transform.parent = myT;
		}
	}

	public void EnableOverrideSkillEffect()
	{
		_overrideSkillEffectEnabled = true;
		for (int i = 0; i < _overrideSkillHintObjs.Length; i++)
		{
			if (_overrideSkillHintObjs[i] != null)
			{
				_overrideSkillHintObjs[i].SetActive(_overrideSkillEffectEnabled);
			}
		}
	}

	/// <summary>
	/// Uses the skill at activeSkillIndex by itself (a co-op partner's turn), once it is ready.
	/// </summary>
	public IEnumerator AuToActiveSkill(Transform from, int activeSkillIndex)
	{
		if (overrideActiveSkills == null || activeSkillIndex < 0 || activeSkillIndex >= overrideActiveSkills.Length || overrideActiveSkills[activeSkillIndex] == null)
		{
			yield break;
		}
		yield return new WaitForSeconds(0.3f);
		ActiveSkill skill = overrideActiveSkills[activeSkillIndex];
		skill.Activate(this);
		if (HasSkills && activeSkillIndex < mData.overrideActiveSkillCD.Length)
		{
			mData.overrideActiveSkillCD[activeSkillIndex] = mData.overrideActiveSkillTotalCD[activeSkillIndex];
		}
		ResetSkillDisplay();
	}

	/// <summary>
	/// In arena play the skills the arena forbids cannot be used: the monster then cannot use skills.
	/// </summary>
	public void Arena_ActiveSkillChecking()
	{
		if (overrideActiveSkills == null)
		{
			return;
		}
		for (int i = 0; i < overrideActiveSkills.Length; i++)
		{
			if (overrideActiveSkills[i] != null && !overrideActiveSkills[i].CheckCanUse())
			{
				playerCanUseSkill.SetFalse(this);
				return;
			}
		}
	}

	#endregion

	#region blocks and statuses

	/// <summary>
	/// The monster cannot use its skills for round more whole rounds (the longer block wins); showEffect: the
	/// block is shown as it comes (nothing is drawn).
	/// </summary>
	public void AddBlock(int round, bool showEffect = true)
	{
		if (_blockRound <= 0 && round > 0)
		{
			SkillInstance.endWholeRoundEvent += CountDownBlock;
		}
		if (round > _blockRound)
		{
			_blockRound = round;
		}
		playerCanUseSkill.SetFalse(this);
		ResetSkillDisplay();
	}

	/// <summary>
	/// A whole round passed for the block on the monster's skills; at 0 the skills are free again.
	/// </summary>
	private void CountDownBlock()
	{
		if (_blockRound > 0)
		{
			_blockRound--;
		}
		if (_blockRound == 0)
		{
			SkillInstance.endWholeRoundEvent -= CountDownBlock;
			playerCanUseSkill.SetTrue(this);
			ResetSkillDisplay();
		}
	}

	/// <summary>
	/// Lifts an enemy attribute of this type from the monster at this rate (the share lifted; 1 = all), as
	/// EnemyAttribute.AddModifyEnemeyAttributeRate does for the whole team.
	/// </summary>
	public void AddBlockEARateToList(EnemyAttributeType type, float rate)
	{
		_blockEARates[type] = rate;
	}

	public void RemoveBlockEARateToList(EnemyAttributeType type)
	{
		_blockEARates.Remove(type);
	}

	/// <summary>
	/// True when some share of this enemy attribute is lifted from the monster.
	/// </summary>
	public bool HaveBlockThisEAType(EnemyAttributeType type)
	{
		float rate;
		return _blockEARates.TryGetValue(type, out rate) && rate > 0f;
	}

	/// <summary>
	/// A status on this monster alone (one at a time; a new one replaces the old), started and shown over
	/// the icon; Labyrinth ends it when its rounds are over.
	/// </summary>
	public void AddStatus(PlayerStatus status)
	{
		if (singlePlayerStatus != null && singlePlayerStatus != status)
		{
			DeActivateSinglePlayerStatus();
		}
		singlePlayerStatus = status;
		status.Activate();
		if (singlePlayerStatusT == null)
		{
			singlePlayerStatusT = new GameObject("SinglePlayerStatusIcon").transform;
			singlePlayerStatusT.parent = myT;
			singlePlayerStatusT.localPosition = new Vector3(0f, 0.4f, -0.1f);
		}
	}

	public void DeActivateSinglePlayerStatus()
	{
		if (singlePlayerStatus == null)
		{
			return;
		}
		PlayerStatus status = singlePlayerStatus;
		singlePlayerStatus = null;
		status.DeActivate();
		if (singlePlayerStatusT != null)
		{
			Destroy(singlePlayerStatusT.gameObject);
			singlePlayerStatusT = null;
		}
	}

	#endregion

	/// <summary>Removes this monster's object (an old icon replaced in a cut-in).</summary>
	public void Destroy()
	{
		Destroy(gameObject);
	}

	#region skill use

	// A card charges one round of each skill at the end of every whole round with a move.
	private void Start()
	{
		SkillInstance.endWholeRoundEvent += ChargeFunc;
	}

	private void OnDestroy()
	{
		SkillInstance.endWholeRoundEvent -= ChargeFunc;
	}

	private void ChargeFunc()
	{
		if (Puzzle.protectedData.haveMoved)
		{
			ReduceCD(1);
		}
	}

	/// <summary>
	/// A tap on the card (the finger down and up over it) uses its skill (InHandler.UseActiveSkill
	/// replays that tap: down and up at the card's screen point, a card of more skills using the one
	/// chosen in the skill dialog, dialogLinearSubViewIndex).
	/// </summary>
	private void Update()
	{
		if (myT == null || mData == null)
		{
			return;
		}
		if (InHandler.GetMouseButtonDown())
		{
			_fingerDownOnCard = IsFingerOver();
		}
		else if (InHandler.GetMouseButtonUp())
		{
			if (_fingerDownOnCard && IsFingerOver())
			{
				UseActiveSkill(overrideActiveSkills.Length > 1 ? Game.runtimeData.dialogLinearSubViewIndex : 0);
			}
			_fingerDownOnCard = false;
		}
	}

	private bool _fingerDownOnCard;

	private bool IsFingerOver()
	{
		Vector3 at = GUILib.worldToScreenPos(myT.position);
		Vector3 touch = InHandler.mousePosition;
		float half = Screen.width / (TEAM_COLUMNS * 2f);
		return Mathf.Abs(touch.x - at.x) <= half * Mathf.Max(1, mData.widthPortion) && Mathf.Abs(touch.y - at.y) <= half;
	}

	/// <summary>
	/// Uses the skill at index when it is charged (its CD at 0, or the MP full) and it and the card
	/// may be used now: the skill-use events around it, the replay's record, the charge spent.
	/// </summary>
	public bool UseActiveSkill(int index)
	{
		if (index < 0 || index >= overrideActiveSkills.Length || overrideActiveSkills[index] == null || !HasSkills
			|| SkillInstance.isClickSkillBlocked() || _blockRound > 0 || playerCanUseSkill.isFalse)
		{
			return false;
		}
		if (mData.isMPSystem ? mData.mMP < mData.mTotalMP : mData.overrideActiveSkillCD[index] > 0)
		{
			return false;
		}
		ActiveSkill skill = overrideActiveSkills[index];
		if (!skill.CheckCanUse())
		{
			return false;
		}
		if (SkillInstance.beforeUseActiveSkillEvent != null)
		{
			SkillInstance.beforeUseActiveSkillEvent(this);
		}
		if (SkillInstance.useSkillEvent != null)
		{
			SkillInstance.useSkillEvent(skill);
		}
		ReplayHandler.UseActiveSkill(arrayIndex, index);
		skill.Activate(this);
		if (mData.isMPSystem)
		{
			mData.mMP = 0;
		}
		else
		{
			mData.overrideActiveSkillCD[index] = mData.overrideActiveSkillTotalCD[index];
		}
		ResetSkillDisplay();
		if (SkillInstance.endUseSkillEvent != null)
		{
			SkillInstance.endUseSkillEvent(skill, this);
		}
		return true;
	}
	#endregion
}
