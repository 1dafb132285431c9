using System;


/// <summary>
/// The battle-state store read through Labyrinth.protectedData and Puzzle.protectedData. The scalar
/// values live in obfuscated cells (mxByte4); each layout DummyData1..10 maps them to its own slots
/// through the Get/Set pairs. The per-element counters and pools are kept in ValueArray fields.
/// </summary>
public abstract class DummyData
{
	/// <summary>Number of obfuscated cells; the layouts use slots 0..59.</summary>
	public const int NumOfSlots = 60;

	/// <summary>Elements 0..6 (Element.numOfElement).</summary>
	public const int NumOfElementSlots = Element.numOfElement;

	/// <summary>Element + race * 7 for the race gems; room for 16 races.</summary>
	public const int NumOfElementWithRaceSlots = Element.numOfElement * 16;

	/// <summary>The minimum gems in a line that erase them, before skills change it.</summary>
	public const int DefaultMatchCount = 3;

	/// <summary>Each combo adds this much to the damage rate, before skills change it.</summary>
	public const float DefaultComboDamageMultiplier = 0.25f;

	/// <summary>Each combo adds this much to the recovery rate, before skills change it.</summary>
	public const float DefaultComboHeartMultiplier = 0.25f;

	/// <summary>Seconds a gem may be moved, before skills change it.</summary>
	public const float DefaultMoveGemTime = 5f;

	protected OBDEZA.MxByte4[] mxByte4;

	/// <summary>
	/// A fixed-length array of values kept for the board; Set replaces the contents,
	/// GetArray hands back a copy.
	/// </summary>
	public class ValueArray<T>
	{
		private T[] _values;

		public ValueArray(int length)
		{
			_values = new T[length];
		}

		public ValueArray(T[] values)
		{
			Set(values);
		}

		public T this[int i]
		{
			get { return _values[i]; }
			set { _values[i] = value; }
		}

		public int Length
		{
			get { return _values.Length; }
		}

		public void Set(T[] values)
		{
			_values = values == null ? new T[0] : (T[])values.Clone();
		}

		public T[] GetArray()
		{
			return (T[])_values.Clone();
		}

		public void Fill(T value)
		{
			for (int i = 0; i < _values.Length; i++)
			{
				_values[i] = value;
			}
		}
	}

	public ValueArray<int> matchCountForEachElement = new ValueArray<int>(NumOfElementSlots);
	public ValueArray<int> matchCountForEachGroup = new ValueArray<int>(NumOfElementSlots);
	public ValueArray<int> mustDropNumOfLv1 = new ValueArray<int>(NumOfElementSlots);
	public ValueArray<int> mustDropNumOfLv2 = new ValueArray<int>(NumOfElementSlots);
	public ValueArray<int> mustDropNum1stPriority = new ValueArray<int>(NumOfElementSlots);
	public ValueArray<int> mustDropNumOfLv1WithRaceGem = new ValueArray<int>(NumOfElementWithRaceSlots);
	public ValueArray<int> mustDropNumOfLv2WithRaceGem = new ValueArray<int>(NumOfElementWithRaceSlots);
	public ValueArray<bool> fullCharge = new ValueArray<bool>(NumOfElementSlots);
	public ValueArray<bool> isVirtualFullCharge = new ValueArray<bool>(NumOfElementSlots);

	/// <summary>The elements a new gem may take (one is drawn at random from the pool).</summary>
	public ValueArray<int> canOnlyHaveThisElement = new ValueArray<int>(new int[] { 1, 2, 3, 4, 5, 6 });

	/// <summary>A scripted drop order (tutorials); empty when drops are random.</summary>
	public ValueArray<int> fixedDropArray = new ValueArray<int>(0);

	public bool mustDropHurtByRecovery;
	public int mustDropHurtByRecoveryElement = -1;
	public float mustDropHurtByRecoveryPercentage = -1f;

	protected DummyData()
	{
		mxByte4 = new OBDEZA.MxByte4[NumOfSlots];
		for (int i = 0; i < mxByte4.Length; i++)
		{
			mxByte4[i] = new OBDEZA.MxByte4();
		}
		ResetPuzzleData();
	}

	/// <summary>Back to the values a new battle starts with.</summary>
	public void ResetPuzzleData()
	{
		matchCountForEachElement.Fill(DefaultMatchCount);
		matchCountForEachGroup.Fill(DefaultMatchCount);
		mustDropNumOfLv1.Fill(0);
		mustDropNumOfLv2.Fill(0);
		mustDropNum1stPriority.Fill(0);
		mustDropNumOfLv1WithRaceGem.Fill(0);
		mustDropNumOfLv2WithRaceGem.Fill(0);
		fullCharge.Fill(false);
		isVirtualFullCharge.Fill(false);
		canOnlyHaveThisElement.Set(new int[] { 1, 2, 3, 4, 5, 6 });
		fixedDropArray.Set(new int[0]);
		mustDropHurtByRecovery = false;
		mustDropHurtByRecoveryElement = -1;
		mustDropHurtByRecoveryPercentage = -1f;
		comboDamageMultiplier = new OBDEZA.MFloatParam(DefaultComboDamageMultiplier);
		comboHeartMultiplier = DefaultComboHeartMultiplier;
		lv2GemComboFactor = 0f;
		timeBarCountDownTime = DefaultMoveGemTime;
		oriTimeBarCountDownTime = DefaultMoveGemTime;
	}

	/// <summary>
	/// The drop pool without the elements the current floor forbids (none are forbidden here:
	/// the pool itself already holds only the allowed elements).
	/// </summary>
	public int[] CanOnlyHaveThisElementWithFloorChecking
	{
		get
		{
			int[] pool = canOnlyHaveThisElement.GetArray();
			return pool.Length > 0 ? pool : new int[] { 1, 2, 3, 4, 5, 6 };
		}
	}

	public float timeBarCountDownTime
	{
		get { return GetTimeBarCountDownTime(); }
		set { SetTimeBarCountDownTime(value); }
	}

	public float oriTimeBarCountDownTime
	{
		get { return GetOriTimeBarCountDownTime(); }
		set { SetOriTimeBarCountDownTime(value); }
	}

	public OBDEZA.MFloatParam comboDamageMultiplier
	{
		get { return GetComboDamageMultiplier(); }
		set { SetComboDamageMultiplier(value); }
	}

	public float comboHeartMultiplier
	{
		get { return GetComboHeartMultiplier(); }
		set { SetComboHeartMultiplier(value); }
	}

	public int comboTextCounter
	{
		get { return GetComboTextCounter(); }
		set { SetComboTextCounter(value); }
	}

	public int comboTextDisplayNum
	{
		get { return GetComboTextDisplayNum(); }
		set { SetComboTextDisplayNum(value); }
	}

	public bool haveMoved
	{
		get { return GetHaveMoved() != 0; }
		set { SetHaveMoved(value ? 1 : 0); }
	}

	public bool timeBarStarted
	{
		get { return GetTimeBarStarted() != 0; }
		set { SetTimeBarStarted(value ? 1 : 0); }
	}

	public bool isFreeToMoveWithinTime
	{
		get { return GetIsFreeToMoveWithinTime() != 0; }
		set { SetIsFreeToMoveWithinTime(value ? 1 : 0); }
	}

	public int numGemAteCounter
	{
		get { return GetNumGemAteCounter(); }
		set { SetNumGemAteCounter(value); }
	}

	public float lv2GemComboFactor
	{
		get { return GetLv2GemComboFactor(); }
		set { SetLv2GemComboFactor(value); }
	}

	public int currentBattleZoneIndex
	{
		get { return GetCurrentBattleZoneIndex(); }
		set { SetCurrentBattleZoneIndex(value); }
	}

	public int totalBattleZone
	{
		get { return GetTotalBattleZone(); }
		set { SetTotalBattleZone(value); }
	}

	public int forceAttackAllEnemy
	{
		get { return GetForceAttackAllEnemy(); }
		set { SetForceAttackAllEnemy(value); }
	}

	public int currentWaveIndex1
	{
		get { return GetCurrentWaveIndex1(); }
		set { SetCurrentWaveIndex1(value); }
	}

	public int errorCode
	{
		get { return GetErrorCode(); }
		set { SetErrorCode(value); }
	}

	protected abstract float GetTimeBarCountDownTime();
	protected abstract void SetTimeBarCountDownTime(float val);
	protected abstract float GetOriTimeBarCountDownTime();
	protected abstract void SetOriTimeBarCountDownTime(float val);
	protected abstract OBDEZA.MFloatParam GetComboDamageMultiplier();
	protected abstract void SetComboDamageMultiplier(OBDEZA.MFloatParam val);
	protected abstract float GetComboHeartMultiplier();
	protected abstract void SetComboHeartMultiplier(float val);
	protected abstract int GetComboTextCounter();
	protected abstract void SetComboTextCounter(int val);
	protected abstract int GetComboTextDisplayNum();
	protected abstract void SetComboTextDisplayNum(int val);
	protected abstract int GetHaveMoved();
	protected abstract void SetHaveMoved(int val);
	protected abstract int GetTimeBarStarted();
	protected abstract void SetTimeBarStarted(int val);
	protected abstract int GetIsFreeToMoveWithinTime();
	protected abstract void SetIsFreeToMoveWithinTime(int val);
	protected abstract int GetNumGemAteCounter();
	protected abstract void SetNumGemAteCounter(int val);
	protected abstract float GetLv2GemComboFactor();
	protected abstract void SetLv2GemComboFactor(float val);
	protected abstract int GetCurrentBattleZoneIndex();
	protected abstract void SetCurrentBattleZoneIndex(int val);
	protected abstract int GetTotalBattleZone();
	protected abstract void SetTotalBattleZone(int val);
	protected abstract int GetForceAttackAllEnemy();
	protected abstract void SetForceAttackAllEnemy(int val);
	protected abstract int GetCurrentWaveIndex1();
	protected abstract void SetCurrentWaveIndex1(int val);
	protected abstract int GetErrorCode();
	protected abstract void SetErrorCode(int val);
}
