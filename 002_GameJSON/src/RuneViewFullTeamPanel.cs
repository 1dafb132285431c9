using System;
using UnityEngine;

/// <summary>
/// The runes of a team beside its cards (RuneFullTeamPanel_Prefab): slots 0 (leader) to 4 show the team's runes
/// and slot 5 the helper's rune (when showHelper; the helper's slot is hidden otherwise, or when there is no
/// helper card); an empty slot shows an empty icon. A tap on a slot gives its index and rune (null: empty) to onTap.
/// </summary>
public class RuneViewFullTeamPanel : iMonoBehaviour {

	public const int HELPER_SLOT = 5;

	/// <summary>Holders of the six slots: leader, members 1 to 4, helper.</summary>
	public Transform[] slotContainers_T;

	readonly RuneIcon[] _icons = new RuneIcon[HELPER_SLOT + 1];
	readonly Rune[] _runes = new Rune[HELPER_SLOT + 1];

	public void Setup(Team team, bool showHelper, Card helperCard, Rune helperRune, Action<int, Rune> onTap = null) {
		for (int slot = 0; slot < HELPER_SLOT; slot++) {
			Rune r = null;
			if (team != null && team.runes != null) {
				team.runes.TryGetValue(slot, out r);
			}
			SetupSlot(slot, r, true, onTap);
		}
		SetupSlot(HELPER_SLOT, helperCard != null ? helperRune : null, showHelper && helperCard != null, onTap);
	}

	void SetupSlot(int slot, Rune rune, bool visible, Action<int, Rune> onTap) {
		// RuneIcon.Init(null) keeps the sprites of the rune it showed: an empty slot gets a fresh icon.
		if (rune == null && _icons[slot] != null && _runes[slot] != null) {
			Destroy(_icons[slot].gameObject);
			_icons[slot] = null;
		}
		_runes[slot] = visible ? rune : null;
		Transform holder = slotContainers_T != null && slot < slotContainers_T.Length ? slotContainers_T[slot] : null;
		if (holder != null) {
			holder.gameObject.SetActive(visible);
		}
		if (!visible) {
			if (_icons[slot] != null) {
				_icons[slot].gameObject.SetActive(false);
			}
			return;
		}
		if (_icons[slot] == null) {
			_icons[slot] = RuneIcon.Create(rune, holder != null ? holder : transform);
		} else {
			_icons[slot].Init(rune);
		}
		_icons[slot].gameObject.SetActive(true);
		int index = slot;
		if (onTap != null) {
			_icons[slot].onTap = () => { onTap(index, rune); };
		} else {
			_icons[slot].onTap = null;
		}
	}
}
