/*
 * Declares a bingo item type that adds nothing to its base class.
 */
using UnityEngine;
using static Game;

public class ExhibitExtra_Summer2018_Item : ExhibitBingoItem
{

}
