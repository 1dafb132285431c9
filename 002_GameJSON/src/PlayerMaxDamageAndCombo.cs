/*
 * Shows two per-round banners. A combo counter appears when the first cascade batch reaches eight
 * combos, and a max-damage readout appears when one enemy's round total reaches 100,000,000.
 * ActualStart records each effect's start position and calls Init, which resets the effects and
 * subscribes handlers to SkillInstance events. Combos are counted until the first new gem moves
 * down, and GetDamage sums damage per enemy for ShowMaxDamage to read. The end-of-round handler
 * schedules a fade and clears round state. Most handlers do nothing unless the config flag is on
 * and the player has moved.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PlayerMaxDamageAndCombo : MonoBehaviour
{
	public ParticleSystem _breakScreenEffect;
	public ParticleSystem _shadowEffect;
	public ParticleSystem _maxDamage;
	public ParticleSystem _comboObject_Dec;
	public ParticleSystem _comboObject_Sin;
	public ParticleSystem _firstBatchEffect;
	public ParticleSystem _comboEffect;

	public GameObject _firstBatchCombo;
	public tk2dTextMesh _damageTextMesh;

	private Vector3 _firstBatchCombo_OriPos;
	private Vector3 _maxDamage_OriPos;
	private Vector3 _firstBatchCombo_FirstShow_Pos;
	private Vector3 _breakScreenEffect_OriPos;
	private Vector3 _shadowEffect_OriPos;
	private Vector3 _comboObject_Dec_Pos;
	private Vector3 _comboObject_Sin_OriPos;
	private Vector3 _comboEffect_OriPos;
	private Vector3 _damageTextMesh_OriPos;
	private Vector3 _firstBatchEffect_OriPos;

	public Material[] comboMatArray;

	/// <summary>
	/// Largest per-enemy total seen this round. It is kept across ShowMaxDamage calls until the
	/// round ends.
	/// </summary>
	private double _currentMaxDamage;
	/// <summary>
	/// True from round start until the first new gem moves down. Only combos eaten during that
	/// window are counted.
	/// </summary>
	private bool _duringFirstDectect;
	private int _firstBatchComboCount;
	/// <summary>
	/// This flag and _baseShowed make the damage banner and the shared background effects play at
	/// most once per round.
	/// </summary>
	private bool _showedDamage;
	private bool _baseShowed;

	/// <summary>
	/// Damage summed per enemy for the current round. It is replaced with a new dictionary when the
	/// round ends.
	/// </summary>
	private Dictionary<EnemyInstance, double> enemyDamageMap = new Dictionary<EnemyInstance, double>();
	
	/// <summary>
	/// Must run once before Init, because Init moves each effect back to the positions recorded
	/// here.
	/// </summary>
	public void ActualStart()
	{
		_firstBatchCombo_OriPos = new Vector3(_firstBatchCombo.transform.position.x, _firstBatchCombo.transform.position.y, _firstBatchCombo.transform.position.z);
		_maxDamage_OriPos = new Vector3(_maxDamage.gameObject.transform.position.x, _maxDamage.gameObject.transform.position.y, _maxDamage.gameObject.transform.position.z);
		// The combo banner's first appearance is placed relative to the max-damage banner's
		// position, not its own.
		_firstBatchCombo_FirstShow_Pos = new Vector3(_maxDamage_OriPos.x, _maxDamage_OriPos.y, _maxDamage_OriPos.z);
		_breakScreenEffect_OriPos = new Vector3(_breakScreenEffect.transform.position.x, _breakScreenEffect.transform.position.y, _breakScreenEffect.transform.position.z);
		_shadowEffect_OriPos = new Vector3(_shadowEffect.transform.position.x, _shadowEffect.transform.position.y, _shadowEffect.transform.position.z);
		_comboObject_Dec_Pos = new Vector3(_comboObject_Dec.transform.position.x, _comboObject_Dec.transform.position.y, _comboObject_Dec.transform.position.z);
		_comboObject_Sin_OriPos = new Vector3(_comboObject_Sin.transform.position.x, _comboObject_Sin.transform.position.y, _comboObject_Sin.transform.position.z);
		_comboEffect_OriPos = new Vector3(_comboEffect.transform.position.x, _comboEffect.transform.position.y, _comboEffect.transform.position.z);
		_damageTextMesh_OriPos = new Vector3(_damageTextMesh.transform.position.x, _damageTextMesh.transform.position.y, _damageTextMesh.transform.position.z);
		_firstBatchEffect_OriPos = new Vector3(_firstBatchEffect.transform.position.x, _firstBatchEffect.transform.position.y, _firstBatchEffect.transform.position.z);

		Init();
	}

	public void Init()
	{
		// In the tutorial the whole object is deactivated and no handlers are subscribed.
		if (Puzzle.isTutorial)
		{
			gameObject.SetActive(false);
			return;
		}

		_comboEffect.transform.position = _comboEffect_OriPos;
		_comboObject_Sin.transform.position = _comboObject_Sin_OriPos;
		_comboObject_Dec.transform.position = _comboObject_Dec_Pos;
		_shadowEffect.transform.position = _shadowEffect_OriPos;
		_breakScreenEffect.transform.position = _breakScreenEffect_OriPos;
		_maxDamage.gameObject.transform.position = _maxDamage_OriPos;
		_firstBatchCombo.transform.position = _firstBatchCombo_OriPos;
		_damageTextMesh.transform.position = _damageTextMesh_OriPos;
		_firstBatchEffect.transform.position = _firstBatchEffect_OriPos;

		// Removes the handlers ExitGameFunc lists before they are added again below, so a repeated
		// Init does not stack those.
		ExitGameFunc();
		_breakScreenEffect.Stop();
		_shadowEffect.Stop();
		_maxDamage.Stop();
		_comboObject_Dec.Stop();
		_comboObject_Sin.Stop();
		_firstBatchEffect.Stop();
		_comboEffect.Stop();
		_damageTextMesh.gameObject.SetActive(false);

		// Every banner starts fully transparent; the tweens raise alpha to 1 when it is shown.
		Color transparentColor = new Color(1, 1, 1, 0);
		_maxDamage.startColor = transparentColor;
		_comboObject_Dec.startColor = transparentColor;
		_comboObject_Sin.startColor = transparentColor;
		_firstBatchEffect.startColor = transparentColor;
		_comboEffect.startColor = transparentColor;

		_currentMaxDamage = 0;
		SkillInstance.eatComboEvent += EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		SkillInstance.startProcessPlayerRoundEvent += ShowCombo;
		SkillInstance.getHurtDamage2Event += GetDamage;
		SkillInstance.finishDamageEnemyEvent += ShowMaxDamage;
		SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
		SkillInstance.actualExitGameplayEvent += ActualExitGameFunc;
		// Entering a battle zone reuses the end-of-round reset.
		SkillInstance.enterBattleZoneEvent += EndWholeRoundFunc;

		_duringFirstDectect = true;
		_firstBatchComboCount = 0;
		_showedDamage = false;
		_baseShowed = false;

	}

	private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
	{
		if (Game.Config.shouldShowMaxDamageAndCombo == false) {
			return;
		}
		// Combos from later cascades in the same move are not counted.
		if (_duringFirstDectect)
		{
			_firstBatchComboCount++;
		}
	}

	private void FirstGemMoveDownFunc()
	{
		_duringFirstDectect = false;
	}

	public void ShowCombo()
	{
		if (Puzzle.protectedData.haveMoved == false) {
			return;
		}
		if (Game.Config.shouldShowMaxDamageAndCombo == false) {
			return;
		}
		// Eight or more first-batch combos trigger the banner; with fewer, nothing is shown for
		// combos.
		if (_firstBatchComboCount >= 8)
		{
			ShowBaseEffect();

			// Starts 0.2 below the max-damage position and tweens over 0.8 s to 0.2 below its own
			// recorded position.
			_firstBatchCombo.gameObject.transform.position = _firstBatchCombo_FirstShow_Pos - new Vector3(0, 0.2f, 0);
			_firstBatchCombo.gameObject.SetActive(true);
			_firstBatchEffect.gameObject.SetActive(true);
			_comboEffect.gameObject.SetActive(true);
			_firstBatchEffect.Play();
			_comboEffect.Play();
			Vector3 comboAimPos = _firstBatchCombo_OriPos - new Vector3(0, 0.2f, 0);
			int countedCombo = _firstBatchComboCount;

			// Fades the combo particles from alpha 0 to 1 over the same 0.8 s as the move.
			iTween.ValueTo(_firstBatchEffect.gameObject, iTween.Hash("from", 0f, "to", 1f, "onupdate",
			                                                         (object newVal) =>
			                                                         {
				float alpha = (float) newVal;
				Color a = new Color(1, 1, 1, alpha);
				_comboObject_Dec.startColor = a;
				_comboObject_Sin.startColor = a;
				_firstBatchEffect.startColor = a;
				_comboEffect.startColor = a;
			}, "time", 0.8f));

			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.maxdamage_display), true);

			iTween.MoveTo(_firstBatchCombo, iTween.Hash
			              (
					"position", comboAimPos,
					"time", 0.8f,
					"oncomplete", (object newVal) =>
					{
				// The count is read from the field when the move finishes, not from the local copy
				// above.
				CoroutineControl.instance.StartCoroutine(CountComboAnimation(_firstBatchComboCount));
			}
				));
		}
	}

	/// <summary>
	/// Flickers random digit materials, then shows the count as tens and units digits, using
	/// comboMatArray as a digit table indexed by digit value.
	/// </summary>
	private IEnumerator CountComboAnimation(int _countedCombo)
	{
		int countedCombo = _countedCombo;
		_comboObject_Dec.gameObject.SetActive(true);
		_comboObject_Sin.gameObject.SetActive(true);

		if (countedCombo <= 10)
		{
			// The tens digit is hidden during the flicker for counts of 10 or fewer. For exactly
			// 10 it is shown again at the end.
			_comboObject_Dec.gameObject.SetActive(false);
		}

		int count = 0;
		_comboObject_Dec.Play();
		_comboObject_Sin.Play();
		// 30 swaps, each waiting at least 0.01 s, so the flicker lasts at least 0.3 s.
		while (count < 30)
		{
			_comboObject_Dec.GetComponent<ParticleSystemRenderer>().material = comboMatArray[UnityEngine.Random.Range(0, comboMatArray.Length)];
			_comboObject_Sin.GetComponent<ParticleSystemRenderer>().material = comboMatArray[UnityEngine.Random.Range(0, comboMatArray.Length)];
			count++;
			yield return new WaitForSeconds(0.01f);
		}

		if (countedCombo < 10)
		{
			_comboObject_Sin.GetComponent<ParticleSystemRenderer>().material = comboMatArray[countedCombo];
		}
		else
		{
			_comboObject_Dec.gameObject.SetActive(true);
			// For 23, the tens sprite takes entry 2 and the units sprite takes entry 3.
			_comboObject_Dec.GetComponent<ParticleSystemRenderer>().material = comboMatArray[countedCombo / 10];
			_comboObject_Sin.GetComponent<ParticleSystemRenderer>().material = comboMatArray[countedCombo % 10];
		}
	}

	public void GetDamage(EnemyInstance enemyInstance, float damage, int element)
	{
		if (Game.Config.shouldShowMaxDamageAndCombo == false) {
			return;
		}
		if (Puzzle.protectedData.haveMoved == false) {
			return;
		}
		// Damage with no enemy is ignored. Totals are summed as doubles so large values fit.
		if (enemyInstance != null)
		{
			if (!enemyDamageMap.ContainsKey(enemyInstance))
			{
				enemyDamageMap.Add(enemyInstance, 0);
			}
			enemyDamageMap[enemyInstance] += damage;
		}
	}

	public void ShowMaxDamage(ref float delay)
	{	
		if (Puzzle.protectedData.haveMoved == false) {
			return;
		}
		if (Game.Config.shouldShowMaxDamageAndCombo == false) {
			return;
		}
		// Reduces the map to the largest single-enemy total; damage on different enemies is never
		// added together.
		foreach (double totalDamage in enemyDamageMap.Values)
		{
			_currentMaxDamage = totalDamage > _currentMaxDamage ? totalDamage : _currentMaxDamage;
		}

		// Below 100,000,000 the banner stays hidden. With no recorded damage the maximum stays 0.
		if (_currentMaxDamage < 100000000)
		{
			return;
		}

		if (_showedDamage)
		{
			return;
		}

		_showedDamage = true;

		// Starts 5 units left of its recorded position and slides back over 0.8 s.
		_maxDamage.gameObject.transform.position = _maxDamage_OriPos - new Vector3(5, 0, 0);
		_damageTextMesh.text = string.Empty;
		_damageTextMesh.Commit();
		_damageTextMesh.gameObject.SetActive(true);
		_maxDamage.gameObject.SetActive(true);
		_maxDamage.Play();

		// If the combo banner is showing, it returns to its recorded position, 0.2 above where
		// ShowCombo left it.
		if (_firstBatchComboCount >= 8)
		{
			iTween.MoveTo(_firstBatchCombo, iTween.Hash
			              (
					"position", _firstBatchCombo_OriPos,
					"time", 0.4f
					));
		}

		double countedDamage = _currentMaxDamage;
		// Values above 999,999,999,999 show a fixed capped string; smaller values are grouped with
		// commas.
		_damageTextMesh.text = countedDamage > 999999999999f ? ">999,999,999,999" : string.Empty + NumberFormat(countedDamage);
		_damageTextMesh.Commit();
		
		iTween.MoveTo(_maxDamage.gameObject, iTween.Hash
		              (
				"position", _maxDamage_OriPos,
				"time", 0.8f
				));

		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.maxdamage_display), true);

		// Fades both text colours and the particles from alpha 0 to 1 over 0.8 s, keeping their
		// RGB.
		iTween.ValueTo(_damageTextMesh.gameObject, iTween.Hash("from", 0f, "to", 1f, "onupdate", 
		                                                       (object newVal) => 
		                                                       {
			float alpha = (float) newVal;
			_damageTextMesh.color = new Color(_damageTextMesh.color.r, _damageTextMesh.color.g, _damageTextMesh.color.b, alpha);
			_damageTextMesh.color2 = new Color(_damageTextMesh.color2.r, _damageTextMesh.color2.g, _damageTextMesh.color2.b, alpha);
			Color a = new Color(1, 1, 1, alpha);			
			_maxDamage.startColor = a;
		}, "time", 0.8f));

		ShowBaseEffect();
	}

	private void EndWholeRoundFunc()
	{
		if (Puzzle.protectedData.haveMoved == false) {
			return;
		}
		// The fade is scheduled only when a banner could have been shown this round. Both tests
		// run before the reset below clears their values.
		if (_firstBatchComboCount >= 8 || _currentMaxDamage >= 100000000)
		{
			Invoke("FadeOutEffect", 2f);
		}

		_duringFirstDectect = true;

		_currentMaxDamage = 0;
		_firstBatchComboCount = 0;
		_showedDamage = false;
		_baseShowed = false;
		enemyDamageMap = new Dictionary<EnemyInstance, double>();
	}

	private void FadeOutEffect()
	{
		// Cancels any other pending Invoke on this component, so a second fade queued by a quick
		// following round end does not run.
		CancelInvoke();
		iTween.MoveTo (_firstBatchCombo, iTween.Hash
		               (
				"position", _firstBatchCombo.gameObject.transform.position + new Vector3(0.7f, 0, 0),
				"time", 0.4f
				));
		// One 0.8 s tween fades all particles and the damage text from alpha 1 to 0. On completion
		// it stops them and hides the text, while both banners slide 0.7 units right.
		iTween.ValueTo(_breakScreenEffect.gameObject, iTween.Hash("from", 1f, "to", 0f, "onupdate", 
		                                                          (object newVal) => 
		                                                          {
			float alpha = (float) newVal;
			_damageTextMesh.color = new Color(_damageTextMesh.color.r, _damageTextMesh.color.g, _damageTextMesh.color.b, alpha);
			_damageTextMesh.color2 = new Color(_damageTextMesh.color2.r, _damageTextMesh.color2.g, _damageTextMesh.color2.b, alpha);
			Color a = new Color(1, 1, 1, alpha);
			_breakScreenEffect.startColor = a;
			_shadowEffect.startColor = a;
			_maxDamage.startColor = a;
			_comboObject_Dec.startColor = a;
			_comboObject_Sin.startColor = a;
			_firstBatchEffect.startColor = a;
			_comboEffect.startColor = a;
		},"time", 0.8f,
		                                                          "oncomplete",
		                                                          (object newVal) =>
		                                                          {
			_breakScreenEffect.Stop();
			_shadowEffect.Stop();
			_maxDamage.Stop();
			_comboObject_Dec.Stop();
			_comboObject_Sin.Stop();
			_firstBatchEffect.Stop();
			_comboEffect.Stop();
			_damageTextMesh.gameObject.SetActive(false);

		}));

		iTween.MoveTo(_maxDamage.gameObject, iTween.Hash
		              (
				"position", _maxDamage.gameObject.transform.position + new Vector3(0.7f, 0, 0),
				"time", 0.8f
				));

	}

	private void ExitGameFunc()
	{
		// Leaves actualExitGameplayEvent subscribed, so the final exit still reaches
		// ActualExitGameFunc.
		SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
		SkillInstance.startProcessPlayerRoundEvent -= ShowCombo;
		SkillInstance.getHurtDamage2Event -= GetDamage;
		SkillInstance.finishDamageEnemyEvent -= ShowMaxDamage;
		SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.enterBattleZoneEvent -= EndWholeRoundFunc;
	}

	private void ActualExitGameFunc()
	{
		ExitGameFunc();
		SkillInstance.actualExitGameplayEvent -= ActualExitGameFunc;
		// After this, Init must run again before any handler is subscribed.
		this.gameObject.SetActive(false);
	}

	private void ShowBaseEffect()
	{
		if (Puzzle.protectedData.haveMoved == false) {
			return;
		}
		if (Game.Config.shouldShowMaxDamageAndCombo == false) {
			return;
		}
		if (_baseShowed)
		{
			return;
		}
		_baseShowed = true;
		
		// Opaque white, unlike the transparent start colour Init sets.
		Color transparentColor = new Color(1, 1, 1, 1);
		_breakScreenEffect.startColor = transparentColor;
		_shadowEffect.startColor = transparentColor;

		_breakScreenEffect.gameObject.SetActive(true);
		_shadowEffect.gameObject.SetActive(true);
		_breakScreenEffect.Play();
		_shadowEffect.Play();			
	}

	private string NumberFormat(double handleValue)
	{		
		// Format "#" rounds to a whole number with no separators. For 0 it yields an empty string,
		// so the result is also empty.
		string numberString = handleValue.ToString("#");
		string handledValue = string.Empty;
		
		int countSize = numberString.Length - 1;
		int count = 1;		
		// Walks the digits right to left, inserting a comma before every third digit except the
		// leading one: 1234567 becomes 1,234,567.
		while (countSize >= 0)
		{
			handledValue = count % 3 == 0 && countSize != 0 ? ","+ numberString[countSize] + handledValue : numberString[countSize] + handledValue;
			countSize--;
			count++;
		}
		
		return handledValue;		
	}

}
