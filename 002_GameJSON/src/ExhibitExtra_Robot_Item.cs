/*
 * Robot exhibit tile type; all of its behaviour comes from ExhibitBingoItem.
 */
using UnityEngine;
using static Game;


public class ExhibitExtra_Robot_Item : ExhibitBingoItem { }
