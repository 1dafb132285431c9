/*
 * Board cell type for the 2018 bingo exhibit, adding nothing to its base.
 */
using UnityEngine;
using static Game;

public class ExhibitExtra_Easter2018_Item : ExhibitBingoItem 
{
    
}
