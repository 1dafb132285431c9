using System;
using UnityEngine;

/// <summary>
/// One essence slot of a rune on the embed screen: its index, the kind of slot, and the essence
/// set in it (none when empty); a tap on a filled slot runs its action.
/// </summary>
public class EssenceEmbedSlot : MonoBehaviour
{
	public Button slot_Btn;
	public Transform essenceContainer_T;

	private int _index;
	private int _essenceId;
	private Fever.SlotType _slotType;
	private EssenceIcon _icon;

	public static EssenceEmbedSlot Create()
	{
		return ResourcesManager.PrefabLoader.Load<EssenceEmbedSlot>(ResourcesManager.PrefabLoader.ID.EssenceEmbedSlot_Prefab);
	}

	public void Setup(int index, int essenceId, Fever.SlotType slotType, Action onTap)
	{
		_index = index;
		_essenceId = essenceId;
		_slotType = slotType;
		if (_icon == null)
		{
			_icon = EssenceIcon.Create(essenceContainer_T != null ? essenceContainer_T : transform);
		}
		_icon.gameObject.SetActive(true);
		if (slot_Btn != null)
		{
			slot_Btn.onTap = onTap;
		}
	}

	public void SetupEmpty(int index, Fever.SlotType slotType)
	{
		_index = index;
		_essenceId = 0;
		_slotType = slotType;
		if (_icon != null)
		{
			_icon.gameObject.SetActive(false);
		}
		if (slot_Btn != null)
		{
			slot_Btn.onTap = null;
		}
	}
}
