using UnityEngine;

/// <summary>
/// The battle's skill effect player: the full-screen effect of a skill (largeEffect) and the
/// height of the enemies' feet that ground effects are placed at. It keeps what it was asked to
/// play; drawing is the engine's.
/// </summary>
public class SkillEffect : MonoBehaviour
{
	/// <summary>World y of the enemies' feet; ground effects under enemies are placed at it.</summary>
	public static float enemyFootY;

	/// <summary>Elements of the last full-screen effect played, and how many were played.</summary>
	public int lastLargeEffectElement1 = -1;
	public int lastLargeEffectElement2 = -1;
	public int largeEffectCount;

	/// <summary>Registers with the GamePlay singleton as it wakes, where ActiveSkill.InitActiveSkill reads it.</summary>
	private void Awake()
	{
		GamePlay.getInstance().skillEffect = this;
	}

	/// <summary>
	/// Plays the full-screen effect of a skill in the colours of two elements (0: neutral).
	/// </summary>
	public void largeEffect(int element1, int element2)
	{
		lastLargeEffectElement1 = element1;
		lastLargeEffectElement2 = element2;
		largeEffectCount++;
	}
}
