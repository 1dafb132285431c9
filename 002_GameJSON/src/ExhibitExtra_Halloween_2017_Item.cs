/*
 * Adds nothing of its own; all behaviour comes from ExhibitBingoItem.
 */
using Debug = UnityEngine.Debug;
using static Game;
using UnityEngine;
using TOS;

public class ExhibitExtra_Halloween_2017_Item : ExhibitBingoItem
{
	

}
