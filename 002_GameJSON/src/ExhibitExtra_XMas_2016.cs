using UnityEngine;

/// <summary>
/// The 2016 Christmas exhibit board: its items (ExhibitExtra_XMas_2016_Item) sit on cards, one card
/// shown at a time. A tap on an item counts only on the card shown (CurrentCardIndex, matched
/// against the item's CardIndex) and while the board is not folding from one card to the next
/// (Folding).
/// </summary>
public class ExhibitExtra_XMas_2016 : ExhibitExtra_Prefab
{
	public int CurrentCardIndex;

	public bool Folding;
}
