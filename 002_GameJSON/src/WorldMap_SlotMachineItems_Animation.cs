/*
 * Shows a slot-machine result on the world map, then hands off to a reward cutscene. Create loads
 * one shared prefab instance under a parent at zero scale and loads its bundle textures. Setup
 * must then be called to fill the icons, tint and restart the particles, choose the reward popup
 * and start a scale tween. The object destroys itself once the popup is triggered, so a later
 * Create loads a fresh prefab.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using ResourcesManager;

public class WorldMap_SlotMachineItems_Animation : MonoBehaviour
{
    [SerializeField]
	public tk2dSprite block;
	public TextureLoader.LiquidableAssets[] bundleAssets;

    [SerializeField]
    public tk2dSprite[] iconsContainer;
	[SerializeField]
	public ParticleSystem[] leftPs, middlePs, rightPs, psForColorize;

	/// <summary>
	/// Shared instance returned by Create and instance; Setup tweens through it rather than through
	/// this.
	/// </summary>
	private static WorldMap_SlotMachineItems_Animation _instance;

    public static WorldMap_SlotMachineItems_Animation instance
    {
        get
        {
            if (_instance != null)
                return _instance;

            return null;
        }
    }

    public static WorldMap_SlotMachineItems_Animation Create(Transform parent)
    {
        if (_instance != null)
            return _instance;

        _instance = ResourcesManager.PrefabLoader.Load<WorldMap_SlotMachineItems_Animation>(PrefabLoader.ID.WorldMap_SlotMachineItems_Animation_Prefab, parent);
        _instance.transform.parent = parent;
		// Zero scale hides the object until Setup's tween grows it.
		_instance.transform.localPosition = new Vector3(-27f, 0f, 0f);
		_instance.transform.localScale = new Vector3(0f, 0f, 0f);
		_instance._CheckAssets();
        return _instance;
    }

	private void _CheckAssets()
	{
		TextureLoader.LoadUIMaterialsTextures(bundleAssets, false);
	}

	public void Setup(int[] resultIndex, Element.ID[] iconElement, List<Reward> rewards, Action onComplete)
	{
		SetSprite(resultIndex);
		SetPSColor(iconElement);

		foreach(ParticleSystem ps in leftPs)
		{
			ps.Clear();
			ps.Play();
		}
		foreach(ParticleSystem ps in middlePs)
		{
			ps.Clear();
			ps.Play();
		}
		foreach(ParticleSystem ps in rightPs)
		{
			ps.Clear();
			ps.Play();
		}

		// rewards needs at least one item. Several rewards become one localized list, one line per
		// reward, shown at once; a single reward gets its own cutscene after a delay.
		if(rewards.Count > 1)
		{
			string content = string.Empty;
			foreach(Reward rw in rewards)
			{
				// The card is built from the reward value only to read its name for the text.
				Card card = new Card(rw.rewardValue, 1, 1, 0, 0, 0, 0, false, 0);
				content += Locale.t("LABEL_1119", new object[] { "@monster_name", card.name, "@num", rw.rewardQuantity }) + "\n";
			}
			CutsceneAnimationController.Create.CardsCompensation(Locale.t("LABEL_1118", new object[] { "@content", content }), onComplete, false);
			Destroy(gameObject);
		}
		else
		{
			StartCoroutine(SetPopUpDialog(rewards[0], onComplete));
		}

		// The tween target follows the first reward: diamonds pulse to 1.2, cards and gold bonus
		// time pulse to 0.9, and anything else grows once to 1.
		if(rewards[0].rewardType == TOS.RewardType.DIAMOND)
		{
			iTween.ScaleTo(_instance.gameObject, iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1.2f), "time", 5f, "speed", 5f, "looptype", iTween.LoopType.pingPong));
		}
		else if(rewards[0].rewardType == TOS.RewardType.CARD)
		{
			iTween.ScaleTo(_instance.gameObject, iTween.Hash("scale", new Vector3(0.9f, 0.9f, 0.9f), "time", 5f, "speed", 2f, "looptype", iTween.LoopType.pingPong));
		}
		else if(rewards[0].rewardType == TOS.RewardType.GOLD_BONUS_TIME)
		{
			iTween.ScaleTo(_instance.gameObject, iTween.Hash("scale", new Vector3(0.9f, 0.9f, 0.9f), "time", 5f, "speed", 2f, "looptype", iTween.LoopType.pingPong));
		}
		else
		{
			iTween.ScaleTo(_instance.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 5f, "speed", 1f, "looptype", iTween.LoopType.none));
		}
	}

	private string GetIconSpriteName(int iconID)
	{
		// For example, icon ID 3 gives "emoji_3".
		return string.Format("emoji_{0}", iconID);
	}

    void SetSprite(int[] resultIndex)
	{
		// Each result fills the icon slot with the same index, so iconsContainer must be at least
		// as long as resultIndex.
		for (int i = 0; i < resultIndex.Length; i++)
			iconsContainer[i].SetSprite(GetIconSpriteName(resultIndex[i]));
	}

	void SetPSColor(Element.ID[] iconElement)
	{
		for (int i = 0; i < iconElement.Length; i++)
		{
			// Elements other than the five listed keep the particle's current start color.
			switch (iconElement[i])
			{
			case Element.ID.WATER:
				psForColorize[i].startColor = new Color(0.403f, 1f, 0.925f);
				break;
			case Element.ID.FIRE:
				psForColorize[i].startColor = new Color(1f, 0.458f, 0.294f);
				break;
			case Element.ID.GRASS:
				psForColorize[i].startColor = new Color(0.588f, 1f, 0.392f);
				break;
			case Element.ID.LIGHT:
				psForColorize[i].startColor = new Color(1f, 0.862f, 0.294f);
				break;
			case Element.ID.DARK:
				psForColorize[i].startColor = new Color(1f, 0.392f, 1f);
				break;
			}
		}
	}

	IEnumerator SetPopUpDialog(Reward reward, Action onComplete)
	{
		// The popup waits three seconds, and the object is destroyed only after the cutscene is
		// created.
		yield return new WaitForSeconds(3f);
		reward.CreateCutScene(onComplete, false, false);
		Destroy(gameObject);
	}
}
