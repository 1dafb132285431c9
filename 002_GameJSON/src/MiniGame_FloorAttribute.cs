using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fever floor attribute: points gathered in battle (AddPoint) charge the fever bar; when it
/// is full the button is ready and a press starts the team's mini-game (MiniGameHandler). The
/// mini-game's score gives a gear (0..3) by requiredScoresToActivateSkills. The fever may be used
/// canUseTimeLeft more times. Fever skills register the charge they need (SetSkillNeedCraft);
/// an over-charge skill on the board blocks the press (blockedByOverCharge), so the button shows
/// ReadyButCannotClick.
/// </summary>
public class MiniGame_FloorAttribute : FloorAttribute
{
	public enum ButtonState
	{
		NotReady = 0,
		Ready = 1,
		ReadyButCannotClick = 2,
		Playing = 3,
		UsedUp = 4,
	}

	public const float DefaultRequiredPointToReady = 100f;
	public const int DefaultNumOfUse = 3;

	public static MiniGame_FloorAttribute instance;

	public float currectPoint;
	public float requiredPointToReady = DefaultRequiredPointToReady;
	public int canUseTimeLeft = DefaultNumOfUse;
	/// <summary>Scores a mini-game needs for gear 1, 2 and 3.</summary>
	public int[] requiredScoresToActivateSkills = new int[] { 1000, 3000, 6000 };
	public ButtonState currentButtonState = ButtonState.NotReady;

	private bool _blockedByOverCharge;

	public Transform buttonT;
	public Vector3 buttonEffectPos;
	public GameObject chargeEnergyBreak;
	/// <summary>The score of the last mini-game.</summary>
	public int lastScore;

	private readonly int _feverModeType;
	private readonly Dictionary<int, KeyValuePair<float, Func<bool>>> _skillNeedCraft = new Dictionary<int, KeyValuePair<float, Func<bool>>>();
	private ParticleSystem _energyPS;

	public MiniGame_FloorAttribute(int feverModeType)
	{
		_feverModeType = feverModeType;
	}

	public bool blockedByOverCharge
	{
		get { return _blockedByOverCharge; }
		set
		{
			_blockedByOverCharge = value;
			UpdateButtonState();
		}
	}

	public override void Activate()
	{
		instance = this;
		// the scores of the tiers are those of the leader's rune's fever skills
		for (int i = 0; i < requiredScoresToActivateSkills.Length && Labyrinth.runeTeam != null && Labyrinth.runeTeam[0] != null; i++)
		{
			requiredScoresToActivateSkills[i] = Labyrinth.runeTeam[0].skillScoreRequirement(i);
		}
		CreateButton();
		MiniGameHandler.PreInitMiniGame(_feverModeType);
		UpdateButtonState();
	}

	public override void ActivateFromRestore(int[] saveArray, ref int saveArrayCounter)
	{
		currectPoint = saveArray[saveArrayCounter++] / 100f;
		canUseTimeLeft = saveArray[saveArrayCounter++];
		_blockedByOverCharge = saveArray[saveArrayCounter++] == 1;
		Activate();
	}

	/// <summary>Writes the charge (x100), the uses left and the over-charge block.</summary>
	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		saveArray[saveArrayCounter++] = Mathf.RoundToInt(currectPoint * 100f);
		saveArray[saveArrayCounter++] = canUseTimeLeft;
		saveArray[saveArrayCounter++] = _blockedByOverCharge ? 1 : 0;
	}

	private void CreateButton()
	{
		if (buttonT == null)
		{
			// the fever button, left of the battle's top: pressed when ready, it starts the mini-game
			GUILib.startGUILayer(-1);   // the battle's GUI layer
			GUILib.beginGroup(0f, 0f, 1f, 1f);
			buttonT = GUILib.addButton(0.02f, 0.02f, 0.18f, 0.08f, null, null, delegate(Transform t) { ButtonClicked(); });
			GUILib.endGroup();
			GUILib.endGUILayer();
			buttonT.name = "MiniGameButton";
			buttonT.parent = RestoreGameplay.gameObjectDestoryEachGameT;
			buttonEffectPos = buttonT.position;
		}
		if (chargeEnergyBreak == null)
		{
			chargeEnergyBreak = new GameObject("ChargeEnergyBreak");
			chargeEnergyBreak.transform.parent = buttonT;
			chargeEnergyBreak.transform.localPosition = Vector3.zero;
		}
	}

	#region charge
	/// <summary>Adds fever points (nothing once the uses are gone); the bar stops when full.</summary>
	public void AddPoint(float point)
	{
		if (canUseTimeLeft <= 0 || currentButtonState == ButtonState.Playing)
		{
			return;
		}
		currectPoint = Mathf.Clamp(currectPoint + point, 0f, requiredPointToReady);
		UpdateButtonState();
	}

	public void FullyChargeBar()
	{
		if (canUseTimeLeft <= 0)
		{
			return;
		}
		currectPoint = requiredPointToReady;
		UpdateButtonState();
	}

	/// <summary>Empties the bar (an enemy's attack) over a short drain.</summary>
	public IEnumerator ClearPoint()
	{
		float from = currectPoint;
		const float drainTime = 0.3f;
		float t = 0f;
		while (t < drainTime)
		{
			t += Time.deltaTime;
			currectPoint = Mathf.Lerp(from, 0f, t / drainTime);
			yield return null;
		}
		currectPoint = 0f;
		UpdateButtonState();
	}

	/// <summary>
	/// Registers the charge a fever skill needs; the bar is ready at the smallest need among the
	/// skills that can be used now.
	/// </summary>
	public void SetSkillNeedCraft(float needCraftPoint, int id, Func<bool> canUse)
	{
		_skillNeedCraft[id] = new KeyValuePair<float, Func<bool>>(needCraftPoint, canUse);
		float need = float.MaxValue;
		foreach (KeyValuePair<float, Func<bool>> entry in _skillNeedCraft.Values)
		{
			if (entry.Value == null || entry.Value())
			{
				need = Mathf.Min(need, entry.Key);
			}
		}
		if (need < float.MaxValue && need > 0f)
		{
			requiredPointToReady = need;
		}
		UpdateButtonState();
	}

	private void UpdateButtonState()
	{
		if (currentButtonState == ButtonState.Playing)
		{
			return;
		}
		if (canUseTimeLeft <= 0)
		{
			currentButtonState = ButtonState.UsedUp;
		}
		else if (currectPoint >= requiredPointToReady)
		{
			currentButtonState = _blockedByOverCharge ? ButtonState.ReadyButCannotClick : ButtonState.Ready;
		}
		else
		{
			currentButtonState = ButtonState.NotReady;
		}
	}
	#endregion

	#region mini-game
	/// <summary>The button was pressed: a ready bar starts the mini-game and uses one use.</summary>
	public void ButtonClicked()
	{
		if (currentButtonState != ButtonState.Ready)
		{
			return;
		}
		currentButtonState = ButtonState.Playing;
		canUseTimeLeft--;
		currectPoint = 0f;
		MiniGameHandler.StartMiniGame(EndMiniGameFunc);
	}

	/// <summary>
	/// The mini-game is over: each tier its score reached (gear 1..3, by requiredScoresToActivateSkills) acts in the
	/// battle as the leader rune's fever skill of that tier.
	/// </summary>
	private void EndMiniGameFunc(int score, int gear)
	{
		lastScore = score;
		for (int i = 1; i <= gear; i++)
		{
			FeverSkill feverSkill = FeverSkill.GetFeverSkill(i);   // null past the team's runes of the leader's kind
			if (feverSkill != null)
			{
				feverSkill.Activate();
			}
		}
		currentButtonState = ButtonState.NotReady;
		UpdateButtonState();
	}
	#endregion

	#region effects
	private ParticleSystem EnergyPS()
	{
		if (_energyPS == null && buttonT != null)
		{
			_energyPS = buttonT.GetComponentInChildren<ParticleSystem>();
		}
		return _energyPS;
	}

	/// <summary>The charge particles burst out (the mini-game starts).</summary>
	public void EnergyPSToExplodeSetting()
	{
		ParticleSystem ps = EnergyPS();
		if (ps != null)
		{
			ps.Play();
		}
	}

	public void EnergyPSToStop()
	{
		ParticleSystem ps = EnergyPS();
		if (ps != null)
		{
			ps.Stop();
		}
	}

	/// <summary>The charge particles go back to their small idle glow.</summary>
	public void EnergyPSToSmallSetting()
	{
		ParticleSystem ps = EnergyPS();
		if (ps != null)
		{
			ps.Play();
		}
	}

	public void EndEffect()
	{
		EnergyPSToStop();
	}

	/// <summary>The effect of a fever skill used from the bar.</summary>
	public void HunterSkillEffect()
	{
		EnergyPSToExplodeSetting();
	}
	#endregion
}
