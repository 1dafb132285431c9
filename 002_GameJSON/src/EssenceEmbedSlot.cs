using System;
using UnityEngine;

/// <summary>
/// One essence slot of a rune on the embed screen: the essence set in it (the id is also its
/// genus, as Rune builds its essences; none when empty); a tap on a filled slot runs its action, on
/// an empty one lists the essences of the slot's rarity to set in it (Rune_Embed_Selection_View).
/// Nothing settles a filled slot's index and slotType (no reader).
/// </summary>
public class EssenceEmbedSlot : MonoBehaviour
{
	public Button slot_Btn;
	public Transform essenceContainer_T;

	private EssenceIcon _icon;

	public static EssenceEmbedSlot Create()
	{
		return ResourcesManager.PrefabLoader.Load<EssenceEmbedSlot>(ResourcesManager.PrefabLoader.ID.EssenceEmbedSlot_Prefab);
	}

	public void Setup(int index, int essenceId, Fever.SlotType slotType, Action onTap)
	{
		if (_icon == null)
		{
			_icon = EssenceIcon.Create(essenceContainer_T != null ? essenceContainer_T : transform);
		}
		_icon.Init(new RuneEssence(essenceId, essenceId));
		_icon.gameObject.SetActive(true);
		if (slot_Btn != null)
		{
			slot_Btn.onTap = onTap;
		}
	}

	public void SetupEmpty(int index, Fever.SlotType slotType)
	{
		if (_icon != null)
		{
			_icon.gameObject.SetActive(false);
		}
		if (slot_Btn != null)
		{
			slot_Btn.onTap = delegate
			{
				Game.runtimeData.targetEmbedSlotIndex = index;
				Game.runtimeData.targetEmbedSlotType = slotType;
				ViewController.SwitchView(ViewIndex.RUNE_EMBED_SELECTION);
			};
		}
	}
}
