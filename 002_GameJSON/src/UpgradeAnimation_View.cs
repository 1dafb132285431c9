/*
 * Drives PowerUpEffect for an upgrade. WillEnter builds card icons for the target card and for
 * each non-null material card. OnEnter recenters the effect, blocks touch input, places a copy of
 * the target icon in the base slot and fades out the music. After the UI walks out, the effect
 * places its own copies of the material icons and plays PowerUp at a speed set by the bonus, and
 * the temporary icons are destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeAnimation_View : View
{
	public PowerUpEffect upgradeEffect;

	private CardIcon baseIcon;

	private List<CardIcon> _cardIcons = new List<CardIcon>();

	public override void Setup(View.ViewData data = null)
	{
		// data must not be null here, because its NEXT_SELECTION_VIEW value is read directly and
		// passed on to the result view.
		upgradeEffect.nextUpgradeSelectionView = data.paramInt("NEXT_SELECTION_VIEW");
		upgradeEffect.light_R.material.color = new Color(0f, 0f, 0f, 1f);
		base.Setup(data);
	}

	public override void WillEnter()
	{
		baseIcon = CardIcon.Create(Game.runtimeData.monsterUpgradeTarget, null);
		_cardIcons.Clear();
		foreach (Card current in Game.runtimeData.monsterUpgradeChildrens)
		{
			if (current != null)
			{
				_cardIcons.Add(CardIcon.Create(current, null));
			}
		}
		base.WillEnter();
	}

	public override float OnEnter()
	{
		upgradeEffect.gameObject.transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X, Common.SCREEN_SAFE_AREA_CENTER_Y, upgradeEffect.gameObject.transform.position.z);
		iTouch.enable = false;
		upgradeEffect.light_R.material.color = new Color(0f, 0f, 0f, 1f);
		upgradeEffect.baseMonster_GO.GetComponent<Renderer>().enabled = false;
		CardIcon cardIcon = CardIcon.Create(baseIcon.card, upgradeEffect.baseMonster_GO.transform);
		cardIcon.transform.localPosition = new Vector3(-64f, 64f, 0f);
		cardIcon.transform.localScale = new Vector3(1.28f, 1.28f, 1.28f);
		upgradeEffect.mainIcon = cardIcon;
		UnityEngine.Object.Destroy(baseIcon.gameObject);
		AudioController.bgm.FadeOut();
		MenuLayer.WalkOutUI(delegate
		{
			upgradeEffect.GetFoodData(_cardIcons.Count);
			upgradeEffect.Setfood_GORender(_cardIcons);
			// Higher bonuses play slower: 1.2 for bonus 0, 1 for bonus 1, and 0.8 for bonuses 2
			// and 3.
			if (Game.runtimeData.monsterUpgradeBonus == 0)
			{
				upgradeEffect.animation["PowerUp"].speed = 1.2f;
			}
			else if (Game.runtimeData.monsterUpgradeBonus == 1)
			{
				upgradeEffect.animation["PowerUp"].speed = 1f;
			}
			else if (Game.runtimeData.monsterUpgradeBonus == 2)
			{
				upgradeEffect.animation["PowerUp"].speed = 0.8f;
			}
			else if (Game.runtimeData.monsterUpgradeBonus == 3)
			{
				upgradeEffect.animation["PowerUp"].speed = 0.8f;
			}
			upgradeEffect.animation.Play("PowerUp");
			for (int i = 0; i < _cardIcons.Count; i++)
			{
				UnityEngine.Object.Destroy(_cardIcons[i].gameObject);
			}
		});
		return base.OnEnter();
	}

	public override float OnExit()
	{
		return base.OnExit();
	}
}
