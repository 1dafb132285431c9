using UnityEngine;

/// <summary>
/// Heals the player by percent % of max HP at once (never above max HP).
/// </summary>
public class AddBloodAbsolute : ActiveSkill
{
	readonly float _percent;

	public AddBloodAbsolute(float percent)
	{
		_percent = percent;
	}

	public override bool CheckCanUse()
	{
		return base.CheckCanUse() && PlayerData.mCurrentHP < PlayerData.mMaxHP;
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		float heal = Mathf.Min(PlayerData.mMaxHP * _percent / 100f, PlayerData.mMaxHP - PlayerData.mCurrentHP);
		if (heal <= 0) return;
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
		Labyrinth.playerHealingDisplayHandler.GetHeal(heal);
		Labyrinth.instance.HpERcoverEffectPlay();
		Labyrinth.instance.ApplyEffectToPlayer(heal);
	}
}
