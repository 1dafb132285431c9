/*
 * Cell type for the ExhibitExtra_Zodiac_2017 board; it inherits everything from ExhibitBingoItem
 * unchanged.
 */
using UnityEngine;
using static Game;

public class ExhibitExtra_Zodiac_2017_Item : ExhibitBingoItem
{
}
