using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One enemy on the battle field (a component; Labyrinth keeps a bank of them and lays one out per enemy of
/// the wave): its numbers (mData), where its picture is, its HP bars, attack count-down and boss icons, the
/// statuses on it, and what happens when it is hurt, healed, dies or comes back.
/// </summary>
public class EnemyInstance : MonoBehaviour
{
	private const int MAX_STATUS = 16;

	/// <summary>
	/// Set while an enemy evolves during this update, so nobody takes the wave as cleared.
	/// </summary>
	public static bool haveEvolveThisUpdate;

	/// <summary>
	/// Set by skills that kill enemies on purpose, so the death makes no sound.
	/// </summary>
	public static bool blockPlayMonsterDieSound;

	/// <summary>
	/// Height of the HP bars over the enemies (screen units).
	/// </summary>
	public static float HPBarY;

	public EnemyData mData;

	public EnemyTrait trait;

	public event Action<EnemyInstance> dieEvent;

	public Transform myT;

	public Renderer myR;

	public Transform monsterFaceT;

	public Transform killerIconT;

	public GameObject shadowGO;

	public GamePlayBar enemyHPBar;

	/// <summary>
	/// The HP bars still to go after the current one (a boss with several HP bars).
	/// </summary>
	public GamePlayBar[] additionalHPBar;

	public JText roundLeft_JText;

	public JText rd_JText;

	public EnemyStatus[] myStatus = new EnemyStatus[MAX_STATUS];

	public int myStatusCounter;

	public int blockStatusCounter;

	/// <summary>
	/// Normalised (0-1 of the screen) place and size of the picture.
	/// </summary>
	public float x;

	public float y;

	public float yRelateToWidth;

	public float centerX;

	public float centerY;

	public float centerYRelateToWidth;

	public float normalisedWidth;

	public float normalisedHeight;

	public float normalisedHeightRelateToWidth;

	/// <summary>
	/// World size of the picture.
	/// </summary>
	public float width;

	public float height;

	public bool isDead;

	public bool waitingToDie;

	public bool hided;

	public bool cannotDie;

	public bool isInstantKill;

	public bool isEscaped;

	public bool escapedThisTurn;

	public bool getMoney = true;

	public bool willNotDisappearAfterDead;

	public bool haveChangeElementStatus;

	public bool haveFreezeStatus;

	public bool fadeInBossIcon;

	public int evolved;

	/// <summary>
	/// The index this enemy stands for when it is no enemy of the wave (made by a skill).
	/// </summary>
	public int fakeEnemyIndex = -1;

	/// <summary>
	/// The HP the enemy will have after the attacks on their way land.
	/// </summary>
	public float predictHP;

	/// <summary>
	/// Damage that replaces the computed one (when 0 or more).
	/// </summary>
	public float overrideDamage = -1f;

	/// <summary>
	/// Alpha the picture keeps while the enemy lies "dead" but may come back.
	/// </summary>
	public float tmpDieAlpha = 0f;

	public IconIndex[] lastBossIconUsed = new IconIndex[0];

	private readonly List<GameObject> _bossIcons = new List<GameObject>();

	private Color _oriColor = Color.white;

	/// <summary>
	/// The enemy on that object (null for none): a wave skill is started with no enemy as (GameObject)null.
	/// </summary>
	public static implicit operator EnemyInstance(GameObject go)
	{
		return go == null ? null : go.GetComponent<EnemyInstance>();
	}

	/// <summary>
	/// Where hit effects appear: the middle of the picture.
	/// </summary>
	public Vector3 effectPos
	{
		get
		{
			if (monsterFaceT != null)
			{
				return monsterFaceT.position + new Vector3(0f, height / 2f, -1f);
			}
			return transform.position;
		}
	}

	/// <summary>
	/// Lays the enemy out with its data: the picture (monsterT) at startX, the HP bar full, the count-down
	/// shown; modifyT (may be null) is the part picture of a boss made of parts.
	/// </summary>
	public void ReInit(EnemyData data, Transform monsterT, float startX, Transform modifyT)
	{
		mData = data;
		monsterFaceT = monsterT;
		myT = modifyT != null ? modifyT : monsterT;
		myR = monsterT != null ? monsterT.GetComponent<Renderer>() : null;
		if (myR != null)
		{
			_oriColor = myR.material.color;
		}
		x = startX;
		isDead = false;
		waitingToDie = false;
		hided = false;
		isEscaped = false;
		escapedThisTurn = false;
		isInstantKill = false;
		cannotDie = false;
		predictHP = Mathf.RoundToInt(data.mCurrentHP);
		overrideDamage = -1f;
		myStatusCounter = 0;
		blockStatusCounter = 0;
		SkillInstance.endWholeRoundEvent -= StatusEndWholeRound;
		for (int i = 0; i < myStatus.Length; i++)
		{
			myStatus[i] = null;
		}
		if (shadowGO == null)
		{
			shadowGO = new GameObject("Shadow");
			shadowGO.AddComponent<MeshFilter>();
			shadowGO.AddComponent<MeshRenderer>();
		}
		shadowGO.transform.parent = monsterT;
		if (killerIconT == null)
		{
			killerIconT = new GameObject("KillerIcon").transform;
		}
		killerIconT.parent = monsterT;
		if (enemyHPBar == null)
		{
			enemyHPBar = ((GameObject)Instantiate(AssetBank.enemyHPBarGO)).GetComponent<GamePlayBar>();
			enemyHPBar.name = "EnemyHPBar";
		}
		enemyHPBar.transform.parent = monsterT;
		enemyHPBar.ChangeToInstantly(data.mMaxHP > 0 ? data.mCurrentHP / data.mMaxHP : 0f);
		if (roundLeft_JText == null)
		{
			roundLeft_JText = Instantiate(GUILibObject.jTextPrefab);
			roundLeft_JText.name = "RoundLeft";
			rd_JText = Instantiate(GUILibObject.jTextPrefab);
			rd_JText.name = "RD";
		}
		roundLeft_JText.transform.parent = monsterT;
		rd_JText.transform.parent = monsterT;
		if (additionalHPBar != null)
		{
			for (int i = 0; i < additionalHPBar.Length; i++)
			{
				if (additionalHPBar[i] != null)
				{
					Destroy(additionalHPBar[i].gameObject);
				}
			}
		}
		additionalHPBar = new GamePlayBar[data.additionalEnemy.Count];
		for (int i = 0; i < additionalHPBar.Length; i++)
		{
			additionalHPBar[i] = ((GameObject)Instantiate(AssetBank.enemyHPBarGO)).GetComponent<GamePlayBar>();
			additionalHPBar[i].name = "AdditionalHPBar" + i;
			additionalHPBar[i].transform.parent = monsterT;
		}
		ChangeElementAppearance(data.mElement);
		UpdateRoundDisplay();
	}

	/// <summary>
	/// After a restore: only numHPBarLeft extra HP bars are still to go.
	/// </summary>
	public void RestoreAdditionalHPBar(int numHPBarLeft)
	{
		if (additionalHPBar == null)
		{
			return;
		}
		numHPBarLeft = Mathf.Clamp(numHPBarLeft, 0, additionalHPBar.Length);
		for (int i = numHPBarLeft; i < additionalHPBar.Length; i++)
		{
			if (additionalHPBar[i] != null)
			{
				Destroy(additionalHPBar[i].gameObject);
			}
		}
		Array.Resize(ref additionalHPBar, numHPBarLeft);
	}

	public Transform GetFace()
	{
		return monsterFaceT != null ? monsterFaceT : transform;
	}

	public int GetElement()
	{
		return mData.mElement;
	}

	/// <summary>
	/// The enemy's own attack look, when its monster has one.
	/// </summary>
	public EnemyAttackEffect GetEnemyAttackEffect()
	{
		return EnemyAttackEffectManager.GetInstance().GetEnemyAttackEffect(mData.mData.monsterId);
	}

	/// <summary>
	/// Shows the picture again (after a fade or a pause), over a short time.
	/// </summary>
	public IEnumerator ShowMonster()
	{
		hided = false;
		if (myR == null)
		{
			yield break;
		}
		float time = 0f;
		while (time < 0.3f)
		{
			time += Time.deltaTime;
			Color c = myR.material.color;
			c.a = Mathf.Clamp01(time / 0.3f);
			myR.material.color = c;
			yield return null;
		}
	}

	/// <summary>
	/// The enemy turned into a stronger picture (evolution).
	/// </summary>
	public void MonsterPowerUp(Mesh mesh, Texture tex, Vector3 pos)
	{
		haveEvolveThisUpdate = true;
		if (myR != null)
		{
			myR.material.mainTexture = tex;
		}
		if (monsterFaceT != null)
		{
			MeshFilter filter = monsterFaceT.GetComponent<MeshFilter>();
			if (filter != null)
			{
				filter.mesh = mesh;
			}
		}
	}

	/// <summary>
	/// Colours the enemy's count-down in its element.
	/// </summary>
	public void ChangeElementAppearance(int element)
	{
		if (roundLeft_JText != null)
		{
			roundLeft_JText.fixedColor = element;
		}
		if (rd_JText != null)
		{
			rd_JText.fixedColor = element;
		}
	}

	#region count-down

	public void UpdateRoundDisplay()
	{
		if (roundLeft_JText != null && mData != null)
		{
			roundLeft_JText.text = mData.mReadyRound.ToString();
		}
	}

	/// <summary>
	/// One more round before the enemy attacks, unless a skill already added one this round (repeat).
	/// </summary>
	public void AddRoundNonRepeat(bool updateDisplay = true)
	{
		if (_roundAddedThisRound)
		{
			return;
		}
		_roundAddedThisRound = true;
		SkillInstance.endWholeRoundEvent += ResetRoundAdded;
		mData.mReadyRound++;
		if (updateDisplay)
		{
			UpdateRoundDisplay();
		}
	}

	private bool _roundAddedThisRound;

	/// <summary>
	/// The whole round is over: a round may be added again.
	/// </summary>
	private void ResetRoundAdded()
	{
		_roundAddedThisRound = false;
		SkillInstance.endWholeRoundEvent -= ResetRoundAdded;
	}

	/// <summary>
	/// Shows that the enemy is weak against this element (the player is aiming at it).
	/// </summary>
	public void DisplayAttackHint(int element)
	{
		if (myR != null && Element.IsBetterThan(element, mData.mElement))
		{
			myR.material.color = Color.Lerp(_oriColor, Color.red, 0.3f);
		}
	}

	public void UnDisplayAttackHint()
	{
		if (myR != null)
		{
			myR.material.color = _oriColor;
		}
	}

	#endregion

	#region boss icons

	/// <summary>
	/// Shows these icons over the enemy (in place of the ones shown).
	/// </summary>
	public void DisplayBossIcon(params IconIndex[] icons)
	{
		UnDisplayBossIcon();
		if (icons == null)
		{
			return;
		}
		lastBossIconUsed = (IconIndex[])icons.Clone();
		for (int i = 0; i < icons.Length; i++)
		{
			if (icons[i] == IconIndex.NONE)
			{
				continue;
			}
			GameObject icon = new GameObject("BossIcon_" + icons[i]);
			icon.transform.parent = monsterFaceT != null ? monsterFaceT : transform;
			icon.transform.localPosition = new Vector3(i * 0.3f, -0.3f, -0.1f);
			_bossIcons.Add(icon);
		}
	}

	public void UnDisplayBossIcon()
	{
		for (int i = 0; i < _bossIcons.Count; i++)
		{
			if (_bossIcons[i] != null)
			{
				Destroy(_bossIcons[i]);
			}
		}
		_bossIcons.Clear();
	}

	/// <summary>
	/// Takes this one icon away (NONE: all of them).
	/// </summary>
	public void UnDisplayBossIcon(IconIndex icon)
	{
		if (icon == IconIndex.NONE)
		{
			UnDisplayBossIcon();
			lastBossIconUsed = new IconIndex[0];
			return;
		}
		List<IconIndex> left = new List<IconIndex>(lastBossIconUsed);
		left.Remove(icon);
		DisplayBossIcon(left.ToArray());
	}

	/// <summary>
	/// Removes the icons of enemy for good (they are not shown again after a restore or evolution).
	/// </summary>
	public void DestroyBossIcon(EnemyInstance enemy, bool clearLastUsed, bool immediately)
	{
		enemy.UnDisplayBossIcon();
		if (clearLastUsed)
		{
			enemy.lastBossIconUsed = new IconIndex[0];
		}
	}

	#endregion

	#region HP

	/// <summary>
	/// The enemy takes damage (element: the attack's element; attacker may be null). Defence is taken off
	/// when considerDefence, the element bonus applies unless ignoreElement; under 1 the damage is 1 (0 when
	/// canZero). Returns the damage dealt. The hit goes to getHurtDamageEvent with its attackType (the
	/// attributes reacting to a kind of attack read it there); with countDamage it counts in the run's
	/// total damage to enemies and hit count. Nothing settles isSingleAttack (no reader).
	/// </summary>
	public float Hurt(float damage, int element = 0, PlayerMonsterInstance attacker = null, bool considerDefence = true, GameObject hitEffect = null, bool showDamage = true, bool ignoreElement = false, bool canZero = false, bool isSingleAttack = false, int attackType = 8, bool countDamage = true)
	{
		if (mData == null || isDead)
		{
			return 0f;
		}
		float finalDamage = overrideDamage >= 0f ? overrideDamage : damage;
		if (overrideDamage < 0f)
		{
			if (!ignoreElement)
			{
				finalDamage = Element.CountElementEffectDamage(finalDamage, element, mData.mElement);
			}
			if (considerDefence && (attacker == null || attacker.considerEnemyDefence.isTrue))
			{
				finalDamage -= mData.mDefence;
			}
		}
		if (finalDamage < 1f)
		{
			finalDamage = canZero ? Mathf.Max(0f, finalDamage) : 1f;
		}
		if (hitEffect != null)
		{
			Destroy(Instantiate(hitEffect, effectPos, Quaternion.identity), 2f);
		}
		ApplyDamage(finalDamage, showDamage);
		if (countDamage)
		{
			Game.runtimeData.totalDamageToEnemy += finalDamage;
			Game.runtimeData.totalDamageCountToEnemy++;
		}
		if (SkillInstance.getHurtDamageEvent != null)
		{
			SkillInstance.getHurtDamageEvent(attacker, this, finalDamage, element, attackType);
		}
		return finalDamage;
	}

	/// <summary>
	/// Damage that needs no rules (the HP simply goes down).
	/// </summary>
	public void Hurt2(float damage, float displayDamage, int element, GameObject hitEffect, bool showDamage)
	{
		if (hitEffect != null)
		{
			Destroy(Instantiate(hitEffect, effectPos, Quaternion.identity), 2f);
		}
		ApplyDamage(damage, showDamage);
	}

	private void ApplyDamage(float damage, bool animate)
	{
		mData.mCurrentHP -= damage;
		if (mData.mCurrentHP < 0f)
		{
			if (additionalHPBar != null && additionalHPBar.Length > 0)
			{
				// This HP bar is gone: the next one starts full.
				GamePlayBar next = additionalHPBar[additionalHPBar.Length - 1];
				Array.Resize(ref additionalHPBar, additionalHPBar.Length - 1);
				if (next != null)
				{
					Destroy(next.gameObject);
				}
				mData.mCurrentHP = mData.mMaxHP;
			}
			else
			{
				mData.mCurrentHP = 0f;
			}
		}
		if (mData.mCurrentHP <= 0f && !cannotDie && !isDead)
		{
			waitingToDie = true;
		}
		predictHP = Mathf.RoundToInt(mData.mCurrentHP);
		if (enemyHPBar != null)
		{
			float value = mData.mMaxHP > 0 ? mData.mCurrentHP / mData.mMaxHP : 0f;
			if (animate)
			{
				enemyHPBar.ChangeTo(value);
			}
			else
			{
				enemyHPBar.ChangeToInstantly(value);
			}
		}
	}

	public void Heal(float amount)
	{
		if (mData == null || isDead)
		{
			return;
		}
		mData.mCurrentHP = Mathf.Clamp(mData.mCurrentHP + amount, 0f, mData.mMaxHP);
		predictHP = Mathf.RoundToInt(mData.mCurrentHP);
		if (enemyHPBar != null)
		{
			enemyHPBar.ChangeTo(mData.mMaxHP > 0 ? mData.mCurrentHP / mData.mMaxHP : 0f);
		}
	}

	#endregion

	#region death

	/// <summary>
	/// After delay: when the HP is gone (and no HP bar is left) the enemy dies, unless it cannot die.
	/// </summary>
	public IEnumerator CheckDie(float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		if (mData == null || isDead || cannotDie)
		{
			yield break;
		}
		if (mData.mCurrentHP > 0f || (additionalHPBar != null && additionalHPBar.Length > 0))
		{
			yield break;
		}
		yield return Die(0f);
	}

	/// <summary>
	/// The enemy dies now (the returned routine has nothing left to do; callers may also run it). Its callers go
	/// through BattleZoneEnemy as they call it, so it leaves the field a frame later.
	/// </summary>
	public IEnumerator Die()
	{
		DieNow(false);
		Labyrinth.instance.StartCoroutine(LeaveField());
		return NothingLeft();
	}

	private IEnumerator LeaveField()
	{
		yield return null;
		Leave();
	}

	private static IEnumerator NothingLeft()
	{
		yield break;
	}

	/// <summary>
	/// The enemy dies after delay: statuses and icons go, the die event is told, the picture fades (or stays
	/// when it does not disappear after death).
	/// </summary>
	public IEnumerator Die(float delay)
	{
		waitingToDie = true;
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		DieNow();
	}

	private void DieNow(bool leave = true)
	{
		if (isDead || mData == null)
		{
			return;
		}
		isDead = true;
		waitingToDie = false;
		mData.mCurrentHP = 0f;
		predictHP = 0;
		DeActivateAllStatus();
		UnDisplayBossIcon();
		DieEvent();
		Labyrinth.dieMonsterCount++;
		if (SkillInstance.dieEvent != null)
		{
			SkillInstance.dieEvent(this);
		}
		if (leave)
		{
			Leave();
		}
		if (!willNotDisappearAfterDead)
		{
			SetAlpha(tmpDieAlpha);
			if (shadowGO != null)
			{
				shadowGO.SetActive(false);
			}
		}
	}

	// off the field, its loot drops; the wave ends when none is left (during a round, when the round ends)
	private void Leave()
	{
		Labyrinth.BattleZoneEnemy.Remove(this);
		Labyrinth.instance.StartCoroutine(Labyrinth.instance.DropItem(this));
		Labyrinth.instance.CheckEndBattleZone();
	}

	/// <summary>
	/// Tells everybody who waits for this enemy's death.
	/// </summary>
	public void DieEvent()
	{
		if (dieEvent != null)
		{
			dieEvent(this);
		}
	}

	/// <summary>
	/// Dead at once, nothing shown (the enemy may come back: RebirthFromTmpDie).
	/// </summary>
	public void InstantTmpDie()
	{
		isDead = true;
		waitingToDie = false;
		SetAlpha(tmpDieAlpha);
		if (shadowGO != null)
		{
			shadowGO.SetActive(false);
		}
	}

	/// <summary>
	/// Back from a temporary death: full HP (when fullHP), shown again; resetRound starts its count-down
	/// again, keepIcons leaves its icons as they are.
	/// </summary>
	public void RebirthFromTmpDie(bool fullHP, bool resetRound, bool keepIcons)
	{
		isDead = false;
		waitingToDie = false;
		if (fullHP)
		{
			mData.mCurrentHP = mData.mMaxHP;
		}
		predictHP = Mathf.RoundToInt(mData.mCurrentHP);
		if (resetRound)
		{
			mData.mReadyRound = mData.mTotalReadyRound;
			UpdateRoundDisplay();
		}
		if (!keepIcons)
		{
			UnDisplayBossIcon();
		}
		SetAlpha(1f);
		if (shadowGO != null)
		{
			shadowGO.SetActive(true);
		}
		if (enemyHPBar != null)
		{
			enemyHPBar.ChangeToInstantly(mData.mMaxHP > 0 ? mData.mCurrentHP / mData.mMaxHP : 0f);
		}
	}

	private void SetAlpha(float alpha)
	{
		if (myR == null)
		{
			return;
		}
		Color c = myR.material.color;
		c.a = alpha;
		myR.material.color = c;
	}

	#endregion

	#region statuses

	public void AddStatus(EnemyStatus status)
	{
		if (status == null || myStatusCounter >= myStatus.Length)
		{
			return;
		}
		if (myStatusCounter == 0)
		{
			SkillInstance.endWholeRoundEvent += StatusEndWholeRound;
		}
		myStatus[myStatusCounter++] = status;
		status.Activate(this);
	}

	/// <summary>
	/// The whole round is over: each status counts it; the ones that say they are over leave the enemy.
	/// </summary>
	private void StatusEndWholeRound()
	{
		for (int i = myStatusCounter - 1; i >= 0; i--)
		{
			EnemyStatus status = myStatus[i];
			if (status != null && status.FunctionCalledEachEndRound(this))
			{
				RemoveStatus(status);
			}
		}
		if (myStatusCounter == 0)
		{
			SkillInstance.endWholeRoundEvent -= StatusEndWholeRound;
		}
	}

	/// <summary>
	/// The enemies' turn comes for this enemy: each status acts; returns how long their effects take.
	/// </summary>
	internal float StatusEnemyRound()
	{
		float delayTime = 0f;
		for (int i = 0; i < myStatusCounter; i++)
		{
			if (myStatus[i] != null)
			{
				myStatus[i].FunctionCalledEachEnemyRound(this, ref delayTime);
			}
		}
		return delayTime;
	}

	/// <summary>
	/// Puts a saved status back after the enemy is laid out again.
	/// </summary>
	public IEnumerator DelayAddStatus(EnemyStatus status)
	{
		yield return null;
		AddStatus(status);
	}

	public void RemoveStatus(EnemyStatus status)
	{
		int index = Array.IndexOf(myStatus, status, 0, myStatusCounter);
		if (index == -1)
		{
			return;
		}
		for (int i = index; i < myStatusCounter - 1; i++)
		{
			myStatus[i] = myStatus[i + 1];
		}
		myStatus[--myStatusCounter] = null;
	}

	/// <summary>
	/// Takes the status away with the icon it shows.
	/// </summary>
	public void RemoveStatusIcon(EnemyStatus status)
	{
		RemoveStatus(status);
		status.DeActivate();
	}

	public bool HaveStatus(int id)
	{
		for (int i = 0; i < myStatusCounter; i++)
		{
			if (myStatus[i] != null && myStatus[i].id == id)
			{
				return true;
			}
		}
		return false;
	}

	public EnemyStatus GetStatus(Type type)
	{
		for (int i = 0; i < myStatusCounter; i++)
		{
			if (myStatus[i] != null && type.IsInstanceOfType(myStatus[i]))
			{
				return myStatus[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The first status that belongs to one of these groups.
	/// </summary>
	public EnemyStatus GetStatusByGrouping(int[] grouping)
	{
		for (int i = 0; i < myStatusCounter; i++)
		{
			if (myStatus[i] != null && myStatus[i].grouping != null && ArrayLib.HaveMutualElement(myStatus[i].grouping, grouping))
			{
				return myStatus[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The status with this id ended early (its rounds set to 0): it leaves the enemy and the count-down
	/// shows the enemy's own rounds again.
	/// </summary>
	public void ResetStatusRoundNum(int id)
	{
		for (int i = myStatusCounter - 1; i >= 0; i--)
		{
			if (myStatus[i] != null && myStatus[i].id == id && myStatus[i].turnLeft <= 0)
			{
				RemoveStatus(myStatus[i]);
			}
		}
		UpdateRoundDisplay();
	}

	/// <summary>
	/// Every status that shows an icon ends.
	/// </summary>
	public void DeActivateAllStatusWithIcon()
	{
		for (int i = myStatusCounter - 1; i >= 0; i--)
		{
			EnemyStatus status = myStatus[i];
			if (status != null && status.iconIndex != IconIndex.NONE)
			{
				RemoveStatus(status);
				status.DeActivate();
			}
		}
	}

	private void DeActivateAllStatus()
	{
		for (int i = myStatusCounter - 1; i >= 0; i--)
		{
			EnemyStatus status = myStatus[i];
			myStatus[i] = null;
			if (status != null)
			{
				status.DeActivate();
			}
		}
		myStatusCounter = 0;
		SkillInstance.endWholeRoundEvent -= StatusEndWholeRound;
	}

	#endregion
}
