/*
 * Cell type for the ExhibitExtra_YumCha board; all behaviour is inherited unchanged from
 * ExhibitBingoItem.
 */
using UnityEngine;
using static Game;

public class ExhibitExtra_YumCha_Item : ExhibitBingoItem
{
}
