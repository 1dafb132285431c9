/*
 * Item type that inherits all its behaviour from ExhibitBingoItem unchanged.
 */
using UnityEngine;

public class ExhibitExtra_DragonBoat2017_Item : ExhibitBingoItem
{

}
