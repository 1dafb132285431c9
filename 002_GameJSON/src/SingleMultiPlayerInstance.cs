using UnityEngine;

/// <summary>
/// One player's entry in the multiplayer progress bars: who they are (uid, leader monster and
/// skin), how far they got (progress, hp, combo), whether they are online or dead, the win rank
/// and the effects waiting to be shown on their bar. The bar's captions (swapText) are set by the
/// progress bar that draws this entry.
/// </summary>
public class SingleMultiPlayerInstance
{
	public int uid;
	public int monsterId;
	public int skinId;
	// Index in the list before the local player was moved to the front.
	public int oriIndex;

	public float progress;
	public float lastUpdatedProgress;
	public float lastUpdatedTime;
	public float hpPercent = 1f;
	public float averageCombo;
	public int winRank = -1;

	public bool isOnline = true;
	public bool isTemporarilyOffline;
	public bool isDead;

	// The extra skill last used, shown once by PlayExtraSkillEffect (0: none waiting).
	public int lastUsedExtraSkillId;
	// The last combo shown on the bar.
	public int lastCombo;
	public bool isWinEffectShown;

	public SwapText swapText;

	public SingleMultiPlayerInstance(int uid, int monsterId, int skinId)
	{
		this.uid = uid;
		this.monsterId = monsterId;
		this.skinId = skinId;
	}

	/// <summary>
	/// Progress only moves forward (0..1); the previous value is kept in lastUpdatedProgress.
	/// </summary>
	public void SetProgress(float value)
	{
		value = Mathf.Clamp01(value);
		if (value < progress)
		{
			return;
		}
		lastUpdatedProgress = progress;
		progress = value;
	}

	public void SetOnlineStatus(bool online, bool showEffect, bool isTemporary, bool isRestoring)
	{
		isOnline = online;
		isTemporarilyOffline = !online && isTemporary;
	}

	public void SetIsDeadStatus(bool dead)
	{
		isDead = dead;
	}

	public void DisplayTextFromBeginning()
	{
		if (swapText != null)
		{
			swapText.ReStart();
		}
	}

	/// <summary>
	/// Whether the bar is showing a caption now (an offline or dead player's, or the cycling
	/// captions).
	/// </summary>
	public bool DisplayTextEffect()
	{
		return !isOnline || isDead || (swapText != null && swapText.enabled);
	}

	/// <summary>
	/// Shows the waiting extra-skill effect once.
	/// </summary>
	public void PlayExtraSkillEffect()
	{
		lastUsedExtraSkillId = 0;
	}

	public void DisplayComboEffect(int combo)
	{
		lastCombo = combo;
	}

	public void DisplayWinEffect()
	{
		isWinEffectShown = true;
	}
}
