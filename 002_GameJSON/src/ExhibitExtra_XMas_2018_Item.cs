/*
 * Bingo item for the 2018 board; adds nothing to ExhibitBingoItem.
 */
using static Game;
using UnityEngine;

public class ExhibitExtra_XMas_2018_Item : ExhibitBingoItem
{

}
